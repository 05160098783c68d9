using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Views
{
    /// <summary>
    /// DevExpress window that logs creation, loading, closing and unloading under its lookup name,
    /// and exposes itself to dispatcher consumers through IDispatcherHost.
    /// </summary>
    public abstract class LoggingWindowBase : DXWindow, IDispatcherHost
    {
        /// <summary>
        /// Set once in the constructor and reused by every lifecycle log line.
        /// </summary>
        private readonly string windowTypeName;
        private readonly ILogWriter logger;
        private readonly IMessageBoxService messageBoxService;

        protected LoggingWindowBase()
        {
            logger = new FileLabelFormatter();
            messageBoxService = new MessageBoxService(this);

            // A type with no lookup name is logged under the generic window type name instead.
            if (!StaWindowHelper.TryGetLookupName(GetType(), out windowTypeName))
            {
                windowTypeName = "System.Windows.Window";
            }

            var comment = string.Format("at ({0}) created.", windowTypeName);
            // The creation entry is written before the lifecycle handlers are attached, so it
            // always appears first.
            GetLogger().LogInfo(comment, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 30);

            Loaded += OnWindowLoaded;
            Closed += OnWindowClosed;
            // Despite its message, this runs on the Unloaded event, which can happen before the
            // window is actually garbage collected.
            Unloaded += (a, b) =>
            {
                var c = string.Format("at ({0}) collected by GC.", windowTypeName);
                GetLogger().LogInfo(c, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 54);
            };
        }

        protected ILogWriter GetLogger()
        {
            return logger;
        }

        /// <summary>
        /// Returns the message box service bound to this window.
        /// </summary>
        public IMessageBoxService GetSelectionState()
        {
            return messageBoxService;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            var o = string.Format("at ({0}) loaded.", windowTypeName);
            GetLogger().LogInfo(o, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 42);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            var o = string.Format("at ({0}) closed.", windowTypeName);
            GetLogger().LogInfo(o, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 48);
        }

        void IDispatcherHost.Close()
        {
            Close();
        }

        public void SetCursor(Cursor cursor)
        {
            Cursor = cursor;
        }

        public void ResetCursor()
        {
            Cursor = null;
        }

        Dispatcher IDispatcherHost.Dispatcher
        {
            get
            {
                return Dispatcher;
            }
        }
    }
}
