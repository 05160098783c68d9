using System.Globalization;
using System.Resources;

namespace Views
{
    /// <summary>
    /// Texts of the trade windows' cancel confirmation.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    internal static class MessageStrings
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("Views.MessageStrings", typeof(MessageStrings).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string Cancel_destroys_all_changes => GetString("Cancel_destroys_all_changes");
        public static string Question_cancel_all_changes_and_close_window => GetString("Question_cancel_all_changes_and_close_window");
    }
}
