/*
 * Abstract UserControl base that hands all change-notification work to one ObservableModel helper
 * per instance. Subclasses override InitializePropertyDependencyTree to declare which properties
 * depend on which, registering each pair through AddPropertyDependency. The SetProperty overloads,
 * the RaisePropertyChanged overloads and GetPropertyName are thin forwards to that helper. The
 * PropertyChanged event stores its handlers in the helper as well. A static callback lets
 * dependency properties raise PropertyChanged under their registered name.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.BusinessModel;

namespace Views
{
    public abstract class NotifyingUserControl : UserControl, IObservableObject, INotifyPropertyChanged, IEventSenderOverride
    {
        /// <summary>
        /// Created once in the constructor and used by every member below, so all notification
        /// state for the control lives here.
        /// </summary>
        private readonly ObservableModel _eventSenderHelper;

        protected NotifyingUserControl()
        {
            _eventSenderHelper = new ObservableModel(this);
            // This call runs inside the base constructor, before any derived-class field
            // initializers or constructor bodies run, so derived state is not yet set at this
            // point.
            _eventSenderHelper.InitializeDependencies();
        }

        /// <summary>
        /// The default is empty, so a subclass with no derived properties needs no override.
        /// </summary>
        public virtual void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree) {}

        #region GeneratedCode

        public void AddPropertyDependency<TDependentProperty, PropertyT>(PropertyDependencyTree<string, string> dependencyTree, Expression<Func<TDependentProperty>> dependentProperty, Expression<Func<PropertyT>> senderProperty)
        {
            _eventSenderHelper.RegisterDependency(dependencyTree, dependentProperty, senderProperty);
        }

        public Boolean SetProperty<T>(ref T oldValue, T newValue, string propertyName)
        {
            return _eventSenderHelper.SetProperty(ref oldValue, newValue, propertyName);
        }

        public Boolean SetProperty<PropertyT, AnonymousT>(ref PropertyT oldValue, PropertyT newValue, System.Func<String> propertyName, AnonymousT anonymousArgumentType)
        {
            return _eventSenderHelper.SetPropertyWithNameProvider(ref oldValue, newValue, propertyName, anonymousArgumentType);
        }

        public Boolean SetPropertyWithAccessors<T>(Func<T> getMethod, Action<T> setMethod, T newValue, string propertyName)
        {
            return _eventSenderHelper.SetPropertyWithAccessors(getMethod, setMethod, newValue, propertyName);
        }

        public Boolean SetProperty<PropertyT, AnonymousT>(Func<PropertyT> getMethod, Action<PropertyT> setMethod, PropertyT newValue, Func<String> propertyName, AnonymousT anonymousArgumentType)
        {
            return _eventSenderHelper.SetPropertyWithAccessorsAndNameProvider(getMethod, setMethod, newValue, propertyName, anonymousArgumentType);
        }

        public void RaisePropertyChanged<AnonymousT>(Func<String> propertyName, AnonymousT anonymousArgumentType)
        {
            _eventSenderHelper.RaisePropertyChanged(propertyName, anonymousArgumentType);
        }

        public void RaisePropertyChanged(String propertyName)
        {
            _eventSenderHelper.RaisePropertyChanged(propertyName);
        }

        public String GetPropertyName<PropertyT>(Expression<Func<PropertyT>> propertyExpression)
        {
            return _eventSenderHelper.GetMemberName(propertyExpression);
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Subscriptions are kept by the helper rather than by an event field, so notifications
            // must be raised through the helper for subscribers to receive them.
            add => _eventSenderHelper.AddPropertyChangedHandler(value);
            remove => _eventSenderHelper.RemovePropertyChangedHandler(value);
        }

        public object EventSenderOverride { get; set; }

        /// <summary>
        /// The signature matches PropertyChangedCallback, so it can be passed in dependency
        /// property metadata; it casts the sender directly, so it throws if used on a
        /// non-NotifyingUserControl owner.
        /// </summary>
        protected static void OnDependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((NotifyingUserControl)sender).RaisePropertyChanged(e.Property.Name);
        }

        #endregion
    }
}
