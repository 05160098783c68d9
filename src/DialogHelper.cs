using System;
using System.Windows;
using System.Windows.Threading;
using Views;

/// <summary>
/// Provides wrapped access to WPF Show and ShowDialog via various overloads.
/// </summary>
public sealed class DialogHelper
{
    /// <summary>
    /// Shows a new modal window using the passed WindowCreationCallBack instance to instantiate a window.
    /// </summary>
    /// <param name="windowCreationCallBack">New Instance of window creation function</param>
    /// <param name="owner">Owning Windows (if any)</param>
    public static void ShowOwnedDialog(Func<Window> windowCreationCallBack, Window owner)
    {
        try
        {
            // Exceptions from the callback, from setting the owner, or from the window itself are
            // reported through ProcessException and are not rethrown.
            var win = windowCreationCallBack();
            // A null owner leaves the window unowned.
            if (owner != null)
                win.Owner = owner;
            win.ShowDialog();
        }
        catch (Exception vEx)
        {
            ProcessException(vEx, owner);
        }
    }

    /// <summary>
    /// Shows a new window using the passed WindowCreationCallBack instance to instantiate a window.
    /// </summary>
    /// <param name="windowCreationCallBack">New Instance of window creation function</param>
    /// <param name="owner">Owning Windows (if any)</param>
    public static void ShowOwnedWindow(Func<Window> windowCreationCallBack, Window owner)
    {
        try
        {
            // This is the same as ShowOwnedDialog but non-modal, so only errors raised before Show
            // returns are caught here.
            var win = windowCreationCallBack();
            if (owner != null)
                win.Owner = owner;
            win.Show();
        }
        catch (Exception vEx)
        {
            ProcessException(vEx, owner);
        }
    }

    /// <summary>
    /// Shows the specified window as a modal dialog.
    /// </summary>
    /// <typeparam name="T">Window type.</typeparam>
    /// <param name="windowCreationCallBack">Window function to create instance in the scope of in-parameters visibility.</param>
    /// <param name="owner">The owner Specify null, if a dialog will stay on the top of an application (a modal child and the owner's freedom is still restricted), but will not have visible relationships with it:
    /// <code>dlgWnd.ShowDialog(null)</code>
    /// </param>
    /// <param name="window">Out-parameter which yield a reference to the newly created window instance which is created in the passed function</param>
    /// <returns>True if no exception was thrown, false otherwise.</returns>
    public static bool TryShowDialog<T>(Func<T> windowCreationCallBack, out T window, Window owner) where T : Window
    {
        try
        {
            // On success the out parameter holds the window after ShowDialog has returned, which
            // means it is already closed.
            window = windowCreationCallBack();
            if (owner != null)
                window.Owner = owner;
            window.ShowDialog();
            return true;
        }
        catch (Exception ex)
        {
            ProcessException(ex, owner);
        }

        // On failure the out parameter is reset to null, even when the window was created before
        // the exception.
        window = default(T);
        return false;
    }

    /// <summary>
    /// Shows the specified window.
    /// </summary>
    /// <typeparam name="T">Window type.</typeparam>
    /// <param name="windowCreationCallBack">Window function to create instance in the scope of in-parameters visibility.</param>
    /// <param name="owner">The owner Specify null, if a dialog will stay on the top of an application (a modal child and the owner's freedom is still restricted), but will not have visible relationships with it:
    /// <code>dlgWnd.ShowDialog(null)</code>
    /// </param>
    /// <param name="window">Out-parameter which yield a reference to the newly created window instance which is created in the passed function</param>
    /// <returns>True if no exception was thrown, false otherwise.</returns>
    public static bool TryShowWindow<T>(Func<T> windowCreationCallBack, out T window, Window owner) where T : Window
    {
        try
        {
            window = windowCreationCallBack();
            if (owner != null)
                window.Owner = owner;
            // Show returns right away, so true here means only that the window opened without
            // throwing.
            window.Show();
            return true;
        }
        catch (Exception ex)
        {
            ProcessException(ex, owner);
        }

        window = default(T);
        return false;
    }

    /// <summary>
    /// The error is logged first and then shown in a modal error dialog under the same owner, so
    /// this call blocks until the user closes that dialog.
    /// </summary>
    private static void ProcessException(Exception ex, Window owner)
    {
        FileLabelFormatter logger = new FileLabelFormatter();
        logger.LogError(StringResolver.GetString(-997605382), ex);

        ErrorDialog dialog = new ErrorDialog(StringResolver.GetString(-997606281), ex, owner);
        dialog.ShowDialog();
    }
}
