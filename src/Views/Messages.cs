using System.Globalization;
using System.Resources;

namespace Views
{
    /// <summary>
    /// Texts of the new-trade windows' exit confirmation.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    internal static class Messages
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("Views.Messages", typeof(Messages).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string txtExitNewWindow => GetString("txtExitNewWindow");
        public static string txtCaptionExitNewWindow => GetString("txtCaptionExitNewWindow");
    }
}
