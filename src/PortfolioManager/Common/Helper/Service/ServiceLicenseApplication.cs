namespace PortfolioManager.Common.Helper.Service
{
    /// <summary>
    /// The licence application's data, as the licence code keeps it.
    /// </summary>
    public sealed class ServiceLicenseApplication
    {
        /// <summary>
        /// The evaluation monitor: the licence service the module host holds.
        /// </summary>
        public LicenseBase EvaluationMonitorData => ModuleHost.GetInstance().GetTertiaryService();
    }

    /// <summary>
    /// Stores the evaluation monitor's state through the licence code.
    /// </summary>
    public sealed class ServiceEvaluationMonitor
    {
        public void Save(LicenseBase evaluationMonitor)
        {
            evaluationMonitor.NotifyChanged(true);
        }
    }
}
