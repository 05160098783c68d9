using System.Windows;

namespace PortfolioManager.Presenter
{
    /// <summary>
    /// The messages a presenter shows the user about the application's state.
    /// </summary>
    public enum ApplicationMessage
    {
        DatabaseFileOperationIsAlreadyInProcess
    }

    public static class PresenterUtility
    {
        public static void ShowApplicationInformationMessageBox(ApplicationMessage message)
        {
            MessageBox.Show(GetText(message), "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private static string GetText(ApplicationMessage message)
        {
            switch (message)
            {
                case ApplicationMessage.DatabaseFileOperationIsAlreadyInProcess:
                    return "A database file operation is already in process.";
                default:
                    return message.ToString();
            }
        }
    }
}
