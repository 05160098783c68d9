using System.Windows;

/// <summary>
/// Shows a message box; views hand one out so presenters can ask the user without knowing the
/// window (MessageBoxService shows it through DXMessageBox).
/// </summary>
public interface IMessageBoxService
{
    MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);
}
