/*
 * Abstract window base whose explicit IDispatcherHost members forward to the window's own
 * Dispatcher and Close.
 */
using System.Windows.Threading;

namespace Views
{
    public abstract partial class BaseWindow : LoggingWindowBase, IViewLifecycle2, IDispatcherHost
    {
        protected BaseWindow()
        {
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
