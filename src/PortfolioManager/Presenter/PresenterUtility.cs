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
            MessageBox.Show(message.ToString(), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
