namespace PortfolioManager.Presenter.License
{
    /// <summary>
    /// The choice the user made in the evaluation window.
    /// </summary>
    public enum EvaluationViewResult
    {
        Continue,
        InstallLicense,
        Exit
    }
}
