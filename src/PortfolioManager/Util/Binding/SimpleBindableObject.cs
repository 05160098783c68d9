using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;
using FluentValidation;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.Util.Binding
{
  /// <summary>
  /// Base class for INotifyPropertyChanged objects that delegates the
  /// notification logic to an observable model.
  /// </summary>
  public class SimpleBindableObject : IObservableObject, INotifyPropertyChanged, IEventSenderOverride
  {
    /// <summary>
    /// All notification logic is delegated to this model. This class only forwards to it.
    /// </summary>
    private readonly ObservableModel _observableModel;
    private readonly PropertyChangedLinks _propertyChangedLinks;
    private object _eventSenderOverride;

    public SimpleBindableObject()
    {
      // Dependencies are initialized in the constructor, before any subclass constructor has run.
      _observableModel = new ObservableModel(this);
      _observableModel.InitializeDependencies();
      // The links object is created after the observable model, so its constructor sees dependency
      // setup already done.
      _propertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);
    }

    protected PropertyChangedLinks GetPropertyChangedLinks()
    {
      return _propertyChangedLinks;
    }

    /// <summary>
    /// Only stored here; this class does not use it to choose the event sender.
    /// </summary>
    public object EventSenderOverride
    {
      get { return _eventSenderOverride; }
      set { _eventSenderOverride = value; }
    }

    /// <summary>
    /// Override to declare which properties are notified when another property changes.
    /// </summary>
    public virtual void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
    {
    }

    public void AddPropertyDependency<TDependentProperty, PropertyT>(PropertyDependencyTree<string, string> propertyDependencyTree, Expression<Func<TDependentProperty>> dependentProperty, Expression<Func<PropertyT>> propertyItDependsOn)
    {
      // For example, registering () => Total against () => Price makes a Price change also raise
      // Total.
      _observableModel.RegisterDependency(propertyDependencyTree, dependentProperty, propertyItDependsOn);
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="field">The field to set.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyNameExpression">The property name</param>
    /// <returns><c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.</returns>
    public bool SetProperty<T>(ref T field, T newValue, string propertyNameExpression)
    {
      // Takes a plain property name string, so no name caching by anonymous type applies.
      return _observableModel.SetProperty(ref field, newValue, propertyNameExpression);
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <param name="propertyExpression">Expression tree to the property, e.g. () => Price.</param>
    public bool SetProperty<T>(ref T field, T newValue, Expression<Func<T>> propertyExpression)
    {
      return SetProperty(ref field, newValue, GetPropertyName(propertyExpression));
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="PropertyT"></typeparam>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="field">The field to set.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="anonymousType">Anonymous type used in property name expression.</param>
    /// <returns><c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.</returns>
    public bool SetProperty<PropertyT, AnonymousT>(ref PropertyT field, PropertyT newValue, Func<string> propertyNameExpression, AnonymousT anonymousType)
    {
      // The resolved name is cached per name provider, so each property keeps its own name.
      return _observableModel.SetPropertyWithNameProvider(ref field, newValue, propertyNameExpression, anonymousType);
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="fieldSelector">A function that produces the field to set.</param>
    /// <param name="fieldSetter">An action that sets the field's new value.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyNameExpression">The property name</param>
    /// <returns><c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.</returns>
    public bool SetPropertyWithAccessors<T>(Func<T> fieldSelector, Action<T> fieldSetter, T newValue, string propertyNameExpression)
    {
      // For values not held in a field of this object, such as a property of a wrapped model.
      return _observableModel.SetPropertyWithAccessors(fieldSelector, fieldSetter, newValue, propertyNameExpression);
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="PropertyT"></typeparam>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="fieldSelector">A function that produces the field to set.</param>
    /// <param name="fieldSetter">An action that sets the field's new value.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="anonymousType">Anonymous type used in property name expression.</param>
    /// <returns><c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.</returns>
    public bool SetProperty<PropertyT, AnonymousT>(Func<PropertyT> fieldSelector, Action<PropertyT> fieldSetter, PropertyT newValue, Func<string> propertyNameExpression, AnonymousT anonymousType)
    {
      return _observableModel.SetPropertyWithAccessorsAndNameProvider(fieldSelector, fieldSetter, newValue, propertyNameExpression, anonymousType);
    }

    /// <summary>
    ///   Raises INotifyPropertyChanged.PropertyChanged event for the specified property based on the property name.
    /// </summary>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="closureParameters">Local variables included in the property name expression.</param>
    public void RaisePropertyChanged<AnonymousT>(Func<string> propertyNameExpression, AnonymousT closureParameters)
    {
      // Resolves the name through the same cache as the setters, keyed by the name provider.
      this._observableModel.RaisePropertyChanged(propertyNameExpression, closureParameters);
    }

    /// <summary>
    ///   Raises INotifyPropertyChanged.PropertyChanged event for the specified property name.
    /// </summary>
    /// <param name="propertyName">The property name</param>
    public void RaisePropertyChanged(string propertyName)
    {
      this._observableModel.RaisePropertyChanged(propertyName);
    }

    /// <summary>
    ///   Determines the name of the property that was passed via expression tree.
    /// </summary>
    /// <typeparam name="PropertyT">Type of the property</typeparam>
    /// <param name="propertyExpression">Expression tree to the property.</param>
    /// <returns>Property name of the passed property.</returns>
    public string GetPropertyName<PropertyT>(Expression<Func<PropertyT>> propertyExpression)
    {
      // For example, () => TickerSymbols gives "TickerSymbols".
      return this._observableModel.GetMemberName(propertyExpression);
    }

    /// <summary>
    ///   Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      // Subscription and removal are delegated entirely to the observable model, including which
      // thread receives the events.
      add { _observableModel.AddPropertyChangedHandler(value); }
      remove { _observableModel.RemovePropertyChangedHandler(value); }
    }
  }
}
