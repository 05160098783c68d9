using System.Globalization;
using System.Resources;

namespace PortfolioManager.Resources.Wording
{
    /// <summary>
    /// Labels and messages of the alert validator.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class AlertText
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Resources.Wording.AlertText", typeof(AlertText).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string LABEL_CONDITION => GetString("LABEL_CONDITION");
        public static string LABEL_MESSAGE => GetString("LABEL_MESSAGE");
        public static string MSG_CONDITIONFORUMLA_ALERTTYPE_INVALID => GetString("MSG_CONDITIONFORUMLA_ALERTTYPE_INVALID");
        public static string MSG_MESSAGEFORUMLA_ALERTTYPE_INVALID => GetString("MSG_MESSAGEFORUMLA_ALERTTYPE_INVALID");
    }
}
