namespace PortfolioManager.Common.Helper.Utility
{
    /// <summary>
    /// The program's folders.
    /// </summary>
    public sealed class PathUtil
    {
        private static readonly PathUtil instance = new PathUtil();

        public static PathUtil GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The folder the settings files are kept in, the one the settings store uses.
        /// </summary>
        public string SettingsPath => AppSettingsStore.Instance.SettingsDirectory;
    }
}
