using System.Globalization;
using System.Resources;

namespace PortfolioManager.Resources.Wording
{
    /// <summary>
    /// Common field labels.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class StaticWordingCommon
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Resources.Wording.StaticWordingCommon", typeof(StaticWordingCommon).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string LABEL_DESCRIPTION => GetString("LABEL_DESCRIPTION");
        public static string LABEL_NAME => GetString("LABEL_NAME");
        public static string LABEL_USER => GetString("LABEL_USER");
    }
}
