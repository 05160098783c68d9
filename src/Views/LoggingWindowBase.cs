/*
 * Sits under ErrorHandlingWindowBase and the windows built on it. The constructor builds its
 * helpers first: the observable model, a FileLabelFormatter logger and a MessageBoxService bound
 * to this window. It then resolves the name used in log lines, logs creation and hooks the
 * lifecycle events. The cursor and dispatcher members, and the property-change members, are thin
 * forwards to the window or to the shared ObservableModel.
 */
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Views
{
    /// <summary>
    /// DevExpress window that logs creation, loading, closing and unloading under its lookup name,
    /// and exposes itself to dispatcher consumers through IDispatcherHost. Property change
    /// notification goes through one ObservableModel, as in LoadingIndicatorBase.
    /// </summary>
    public abstract class LoggingWindowBase : DXWindow, IDispatcherHost, IObservableObject
    {
        /// <summary>
        /// Resolved once in the constructor and reused in every lifecycle log line.
        /// </summary>
        private readonly string windowTypeName;
        private readonly ILogWriter logger;
        private readonly IMessageBoxService messageBoxService;
        private readonly ObservableModel observableModel;

        protected LoggingWindowBase()
        {
            // Built and initialized before anything else in the constructor, ahead of logging and
            // event hookup.
            observableModel = new ObservableModel(this);
            observableModel.InitializeDependencies();
            logger = new FileLabelFormatter();
            messageBoxService = new MessageBoxService(this);

            // If the type has no lookup name, logs fall back to the fixed name
            // "System.Windows.Window".
            if (!StaWindowHelper.TryGetLookupName(GetType(), out windowTypeName))
            {
                windowTypeName = "System.Windows.Window";
            }

            var comment = string.Format("at ({0}) created.", windowTypeName);
            GetLogger().LogInfo(comment, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 30);

            // Handlers added here run before any handler a derived constructor adds to the same
            // event. For example, the "closed" entry is logged before ErrorHandlingWindowBase runs
            // ExecuteOnClose.
            Loaded += OnWindowLoaded;
            Closed += OnWindowClosed;
            // An anonymous handler that captures windowTypeName. It runs on the Unloaded event and
            // is never unsubscribed.
            Unloaded += (a, b) =>
            {
                var message = string.Format("at ({0}) collected by GC.", windowTypeName);
                GetLogger().LogInfo(message, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 54);
            };
        }

        protected ILogWriter GetLogger()
        {
            return logger;
        }

        /// <summary>
        /// Always returns the single MessageBoxService built in the constructor.
        /// </summary>
        public IMessageBoxService GetSelectionState()
        {
            return messageBoxService;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            var message = string.Format("at ({0}) loaded.", windowTypeName);
            GetLogger().LogInfo(message, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 42);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            var message = string.Format("at ({0}) closed.", windowTypeName);
            GetLogger().LogInfo(message, "developer@example.com", "PortfolioManager/Resource/Logger/Log4netLogger.cs", 48);
        }

        /// <summary>
        /// An explicit implementation, reachable only through IDispatcherHost, that forwards to
        /// Window.Close.
        /// </summary>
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
            // Setting null removes the window's own cursor, so WPF falls back to the default
            // cursor.
            Cursor = null;
        }

        /// <summary>
        /// Reachable only through IDispatcherHost. It returns the window's own dispatcher.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher
        {
            get
            {
                return Dispatcher;
            }
        }
    
        public object EventSenderOverride { get; set; }

        /// <summary>
        /// Handlers are stored in observableModel rather than in a field here, so every
        /// notification goes through it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { observableModel.AddPropertyChangedHandler(value); }
            remove { observableModel.RemovePropertyChangedHandler(value); }
        }

        /// <summary>
        /// Empty by default. A derived window overrides it to add its property dependencies to the
        /// tree.
        /// </summary>
        public virtual void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
        {
        }

        public void AddPropertyDependency<TDependentProperty, PropertyT>(PropertyDependencyTree<string, string> tree, Expression<Func<TDependentProperty>> dependentProperty, Expression<Func<PropertyT>> property)
        {
            observableModel.RegisterDependency(tree, dependentProperty, property);
        }

        /// <summary>
        /// This overload and the SetProperty variants below return the observableModel call's
        /// result unchanged.
        /// </summary>
        public bool SetProperty<T>(ref T field, T value, string propertyName)
        {
            return observableModel.SetProperty(ref field, value, propertyName);
        }

        public bool SetProperty<PropertyT, AnonymousT>(ref PropertyT field, PropertyT value, Func<string> propertyNameGetter, AnonymousT anonymous)
        {
            return observableModel.SetPropertyWithNameProvider(ref field, value, propertyNameGetter, anonymous);
        }

        public bool SetPropertyWithAccessors<T>(Func<T> getter, Action<T> setter, T value, string propertyName)
        {
            return observableModel.SetPropertyWithAccessors(getter, setter, value, propertyName);
        }

        public bool SetProperty<PropertyT, AnonymousT>(Func<PropertyT> getter, Action<PropertyT> setter, PropertyT value, Func<string> propertyNameGetter, AnonymousT anonymous)
        {
            return observableModel.SetPropertyWithAccessorsAndNameProvider(getter, setter, value, propertyNameGetter, anonymous);
        }

        public void RaisePropertyChanged<AnonymousT>(Func<string> propertyNameGetter, AnonymousT anonymous)
        {
            observableModel.RaisePropertyChanged(propertyNameGetter, anonymous);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            observableModel.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Delegates to ObservableModel.GetMemberName for the member the expression refers to.
        /// </summary>
        public string GetPropertyName<PropertyT>(Expression<Func<PropertyT>> property)
        {
            return observableModel.GetMemberName(property);
        }
    }
}
