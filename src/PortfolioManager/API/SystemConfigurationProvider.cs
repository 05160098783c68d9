namespace PortfolioManager.API
{
    /// <summary>
    /// How this build is configured: how its evaluation runs (as a trial counted by the licence
    /// monitor, or bound to a dongle) and how far the evaluation clock is moved ahead of the
    /// computer's clock.
    /// </summary>
    public static class SystemConfigurationProvider
    {
        public const string Trial = "Trial";
        public const string DatabaseDongal = "DatabaseDongal";
        public const string TrailDongal = "TrailDongal";

        /// <summary>
        /// This build evaluates as a plain trial.
        /// </summary>
        public static readonly string EnableTrial = Trial;

        /// <summary>
        /// The evaluation clock runs with the computer's clock.
        /// </summary>
        public static readonly double EvaluationAdditionalCurrentHours = 0d;
    }
}
