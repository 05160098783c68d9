/*
 * Gives windows a virtual ExecuteOnClose hook that runs when the window has closed. Any exception
 * from it is logged and then shown in a modal ErrorDialog instead of escaping the Closed event.
 * The base class subscribes its own Closed handler first, so its closing log entry comes before
 * this hook runs.
 */
using System;
using System.Linq;
using System.Windows;

namespace Views
{
    public abstract class ErrorHandlingWindowBase : LoggingWindowBase
    {
        protected ErrorHandlingWindowBase()
        {
            Closed += OnWindowClosed;
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            try
            {
                // Empty by default. Derived windows override it to do their close-time work.
                ExecuteOnClose();
            }
            catch (Exception exception)
            {
                GetLogger().LogError("Your cloud is power-cycled by your provider unexpectedly or you are just trying to disconnect from the Internet while you are operating this program.",
                        exception,
                        "PortfolioManager/UI/Window/ImportTransaction/Base/TransactionWindowBase.cs",
                        "wtj",
                        23);

                // The third argument is passed as null. ShowDialog blocks until the user dismisses
                // the dialog.
                var errorWindow = new ErrorDialog(
                    "We noticed some problems occurred during running our destructors in your program and it probably shout itself down unusually. " +
                    "Please let us know which operations you were doing when this occurred. We sincerely sorry for this inconvenience.", exception, null);
                errorWindow.ShowDialog();
            }
        }

        protected virtual void ExecuteOnClose()
        { }
    }
}
