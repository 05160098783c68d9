using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.Util.Binding
{
  /// <summary>
  ///   Implements binding to any selected type: both for source and targets.
  /// </summary>
  [Serializable]
  public abstract class BindableObject : DispatcherAffinityBase, INotifyPropertyChanged, IEventSenderOverride
  {
    /// <summary>
    /// Keyed by the method of the name lambda passed to SetProperty or RaisePropertyChanged. Each
    /// such lambda encodes one property name, so it runs only on the first call for that lambda.
    /// </summary>
    private static readonly ConcurrentDictionary<MethodInfo, string> PropertyNamesCache = new ConcurrentDictionary<MethodInfo, string>();
    /// <summary>
    /// The dependency tree is built once per concrete type and shared by all of its instances.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<string>>> PropertyNameCachePerType =
      new ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<string>>>();
    private readonly IReadOnlyDictionary<string, IReadOnlyCollection<string>> _propertyDependencyTree;
    private readonly ConcurrentDictionary<PropertyChangedEventHandler, Dispatcher> _propertyChangedEventHandlerData;
    private readonly PropertyChangedLinks _propertyChangedLinks;
    private object _eventSenderOverride;
    private bool _suspendPropertyChangedEvents;

    protected BindableObject()
    {
      this._propertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);
      this._propertyChangedEventHandlerData = new ConcurrentDictionary<PropertyChangedEventHandler, Dispatcher>();
      var objectType = this.GetType();
      // InitializePropertyDependencyTree runs here, from the base constructor and before derived
      // constructors, and only for the first instance of each type. Overrides must not depend on
      // instance state.
      this._propertyDependencyTree = BindableObject.PropertyNameCachePerType.GetOrAdd(
        objectType,
        t =>
        {
          var propertyDependencyTree = BindingHelper.GetPropertyKeyMap(t);
          this.InitializePropertyDependencyTree(propertyDependencyTree);
          return propertyDependencyTree;
        });
    }

    protected PropertyChangedLinks GetPropertyChangedLinks()
    {
      return this._propertyChangedLinks;
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        // The handler is remembered with the dispatcher of the subscribing thread. On a thread
        // with no dispatcher this is null, and the handler is later called directly on the raising
        // thread.
        Dispatcher currentThreadDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
        // TryAdd ignores a handler that is already present, so subscribing the same delegate twice
        // still delivers one call per change.
        this._propertyChangedEventHandlerData.TryAdd(value, currentThreadDispatcher);
      }

      remove
      {
        Dispatcher valueIsNotUsed;
        this._propertyChangedEventHandlerData.TryRemove(value, out valueIsNotUsed);
      }
    }

    public object EventSenderOverride
    {
      get { return this._eventSenderOverride; }
      set { this._eventSenderOverride = value; }
    }

    public bool SuspendPropertyChangedEvents
    {
      get { return this._suspendPropertyChangedEvents; }
      set { this._suspendPropertyChangedEvents = value; }
    }

    /// <summary>
    ///   Raises the PropertyChanged event on the dispatcher of each subscriber
    ///   and then for every property that depends on the changed property.
    /// </summary>
    /// <param name="propertyName">Name of the property that was changed.</param>
    public void RaisePropertyChanged(string propertyName)
    {
      // While suspended, neither this property nor its dependents are notified, and
      // OnPropertyChanged is not called.
      if (this.SuspendPropertyChangedEvents)
      {
        return;
      }

      var args = new PropertyChangedEventArgs(propertyName);
      // When EventSenderOverride is set, subscribers see that object as the sender instead of this
      // instance.
      object sender = this.EventSenderOverride ?? this;
      foreach (var changedHandler in this._propertyChangedEventHandlerData)
      {
        Dispatcher dispatcher = changedHandler.Value;
        PropertyChangedEventHandler eventHandler = changedHandler.Key;
        // Handlers whose thread differs from the current one are queued on their own dispatcher at
        // DataBind priority and run later. Other handlers run synchronously before this method
        // returns.
        if (dispatcher != null && !dispatcher.CheckAccess())
        {
          dispatcher.BeginInvoke(eventHandler, DispatcherPriority.DataBind, sender, args);
        }
        else
        {
          eventHandler(sender, args);
        }
      }

      // OnPropertyChanged runs after the handlers are invoked or queued, so queued handlers may
      // not have run yet.
      this.OnPropertyChanged(propertyName);
      IReadOnlyCollection<string> dependentProperties;
      // A null or whitespace name raises the event once for all properties and does not cascade to
      // dependents.
      if (!string.IsNullOrWhiteSpace(propertyName) &&
          this._propertyDependencyTree.TryGetValue(propertyName, out dependentProperties))
      {
        foreach (var dependentProperty in dependentProperties)
        {
          // Each dependent raises its own event and then its own dependents in turn, so a change
          // propagates through the whole chain.
          RaisePropertyChanged(dependentProperty);
        }
      }
    }

    protected override void OnTransitionFromThread(Dispatcher originalThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> dispatcherAttachedToBindableObject)
    {
      base.OnTransitionFromThread(originalThreadDispatcher, dispatcherAttachedToBindableObject);
      // Handlers recorded against the dispatcher now current are moved back to the original
      // thread's dispatcher, so later events are still marshalled to where they were subscribed.
      Dispatcher newDispatcher = Dispatcher.CurrentDispatcher;
      foreach (var handleDispatcher in this._propertyChangedEventHandlerData)
      {
        if (handleDispatcher.Value == newDispatcher)
        {
          // TryUpdate replaces the dispatcher only if it still equals newDispatcher, so a
          // concurrent change to that entry is left as it is.
          this._propertyChangedEventHandlerData.TryUpdate(
            handleDispatcher.Key,
            originalThreadDispatcher,
            newDispatcher);
        }
      }
    }

    /// <summary>
    /// Override to register dependencies with AddPropertyDependency. Called once per type with the
    /// shared tree.
    /// </summary>
    protected virtual void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
    {
    }

    /// <summary>
    ///   This provides property for declaration of independent INotifyPropertyChanged
    ///   derived objects state dependence.
    /// </summary>
    /// <typeparam name="PropertyT">The type of the dependent property.</typeparam>
    /// <typeparam name="TPropertyItDependsOn">The type of the property it depends on.</typeparam>
    /// <param name="propertyDependencyTree">This should always be an input parameter.</param>
    /// <param name="dependentProperty">An expression tree to the dependent property.</param>
    /// <param name="propertyItDependsOn">An expression tree to the property it dependends on.</param>
    public void AddPropertyDependency<PropertyT, TPropertyItDependsOn>(PropertyDependencyTree<string, string> propertyDependencyTree, Expression<Func<PropertyT>> dependentProperty, Expression<Func<TPropertyItDependsOn>> propertyItDependsOn)
    {
      BindingHelper.AddDependency(propertyDependencyTree, dependentProperty, propertyItDependsOn);
    }

    /// <summary>
    ///   Raises the PropertyChanged event for the property whose name is returned by
    ///   <paramref name="propertyNameExpression" />.
    /// </summary>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="closureParameters">Closure with local variables that are used in the expression.</param>
    protected void RaisePropertyChanged<AnonymousT>(Func<string> propertyNameExpression, AnonymousT closureParameters)
    {
      string propertyName = GetCachedPropertyName(propertyNameExpression, closureParameters);
      this.RaisePropertyChanged(propertyName);
    }

    /// <summary>
    ///   Sets the property with the specified <paramref name="propertyChangedEventName" /> to the new value
    ///   <paramref name="newValue" />.
    ///   If there is a change than it will the call <see cref="INotifyPropertyChanged.PropertyChanged" /> event
    ///   and returns true. Otherwise no event is raised and false is returned.
    /// </summary>
    /// <typeparam name="T">The type of the field to set.</typeparam>
    /// <param name="field">The field that should be set.</param>
    /// <param name="newValue">The new value expression for the field.</param>
    /// <param name="propertyChangedEventName">The property changed event name.</param>
    /// <returns>
    ///   <c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.
    /// </returns>
    protected bool SetProperty<T>(ref T field, T newValue, string propertyChangedEventName)
    {
      // Uses the default equality for T, so reference types without Equals overrides compare by
      // reference and an equal value never raises an event.
      if (!EqualityComparer<T>.Default.Equals(field, newValue))
      {
        // The field is assigned before the event is raised, so handlers that run synchronously
        // read the new value.
        field = newValue;
        this.RaisePropertyChanged(propertyChangedEventName);
        return true;
      }

      return false;
    }

    /// <summary>
    ///   Sets the property with the specified <paramref name="propertyNameExpression" /> to the new value
    ///   <paramref name="newValue" />.
    ///   If there is a change than it will the call <see cref="INotifyPropertyChanged.PropertyChanged" /> event
    ///   and returns true. Otherwise no event is raised and false is returned.
    /// </summary>
    /// <typeparam name="PropertyT">The type of the field to set.</typeparam>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="field">The field that should be set.</param>
    /// <param name="newValue">The new value expression for the field.</param>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="closureParameters">Closure with values to be used in expression.</param>
    /// <returns>
    ///   <c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.
    /// </returns>
    protected bool SetProperty<PropertyT, AnonymousT>(ref PropertyT field, PropertyT newValue, Func<string> propertyNameExpression, AnonymousT closureParameters)
    {
      // The property name is resolved before the comparison, so the first call for a name lambda
      // caches the name even when the value does not change.
      string propertyChangedEventName = GetCachedPropertyName(propertyNameExpression, closureParameters);
      return this.SetProperty(ref field, newValue, propertyChangedEventName);
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="T">The type of the field to set.</typeparam>
    /// <param name="fieldSelector">A function that produces the field to set.</param>
    /// <param name="fieldSetter">An action that sets the field's new value.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyChangedEventName">The property changed event name.</param>
    /// <returns>
    ///   <c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.
    /// </returns>
    protected bool SetProperty<T>(Func<T> fieldSelector, Action<T> fieldSetter, T newValue, string propertyChangedEventName)
    {
      if (!EqualityComparer<T>.Default.Equals(fieldSelector(), newValue))
      {
        // The setter runs before notification. The selector is called once, only to compare the
        // old value with the new one.
        fieldSetter(newValue);
        this.RaisePropertyChanged(propertyChangedEventName);
        return true;
      }

      return false;
    }

    /// <summary>
    ///   Sets the given backing field to a new value and notifies any listeners.
    /// </summary>
    /// <typeparam name="PropertyT">The type of the field to set.</typeparam>
    /// <typeparam name="AnonymousT">The type of the anonymous type holding clousure values.</typeparam>
    /// <param name="fieldSelector">A function that produces the field to set.</param>
    /// <param name="fieldSetter">An action that sets the field's new value.</param>
    /// <param name="newValue">The new value for the field.</param>
    /// <param name="propertyNameExpression">A function returning the property name</param>
    /// <param name="closureParameters">Closure with local variables that are used in the expression.</param>
    /// <returns>
    ///   <c>true</c>, if the change event is raised and the backing field was changed; otherwise <c>false</c>.
    /// </returns>
    protected bool SetProperty<PropertyT, AnonymousT>(Func<PropertyT> fieldSelector, Action<PropertyT> fieldSetter, PropertyT newValue, Func<string> propertyNameExpression, AnonymousT closureParameters)
    {
      string propertyChangedEventName = GetCachedPropertyName(propertyNameExpression, closureParameters);
      return this.SetProperty(fieldSelector, fieldSetter, newValue, propertyChangedEventName);
    }

    /// <summary>
    /// Resolves the member name from an expression such as () =&gt; Price, giving "Price".
    /// </summary>
    protected static string NameOf<PropertyT>(Expression<Func<PropertyT>> propertyExpression)
    {
      return ReflectionHelper.GetMemberName(propertyExpression);
    }

    /// <summary>
    ///   Called after the PropertyChanged event has been raised for the property.
    ///   Derived objects can override it to react on the change.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
    }

    private static string GetCachedPropertyName<AnonymousT>(Func<string> propertyNameExpression, AnonymousT closureParameters)
    {
      MethodInfo propertyNameMethod = propertyNameExpression.Method;
      // Only the lambda's method is used as the key; the closure values are never read. Each
      // distinct name lambda gets its own cached name.
      return PropertyNamesCache.GetOrAdd(propertyNameMethod, key => propertyNameExpression());
    }
  }
}
