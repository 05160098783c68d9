/*
 * Carries property-change notification for an owner object. Setters compare the old and new
 * values, store the new one and raise PropertyChanged. Each raise then walks a per-type map of
 * linked names, so dependent properties are raised too. InitializeDependencies fills that map once
 * per runtime type of the owner and lets the owner register links through RegisterDependency. It
 * must run before any RaisePropertyChanged with a non-blank name. Handlers live in one delegate
 * field that is updated lock-free. Each event is sent with the owner, or its EventSenderOverride
 * when set, as sender.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;

public sealed class ObservableModel
{
    /// <summary>
    /// Shared across instances and keyed by the name provider's method, so each provider runs only
    /// once and later calls reuse its name.
    /// </summary>
    private static readonly ConcurrentDictionary<System.Reflection.MethodInfo, string> PropertyGetterCollectionByType = new ConcurrentDictionary<System.Reflection.MethodInfo, string>();
    /// <summary>
    /// Static, so every model whose owner has the same runtime type shares one link map, and the
    /// owner's dependency setup runs only for the first of them.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<string>>> LinkDictionaryByType = new ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<string>>>();
    /// <summary>
    /// Stays null until InitializeDependencies runs, yet RaisePropertyChanged reads it for any
    /// non-blank name.
    /// </summary>
    private IReadOnlyDictionary<string, IReadOnlyCollection<string>> PropertyChangedLinkDictionary;
    private readonly IObservableObject Owner;
    private PropertyChangedEventHandler PropertyChangedEvent;

    public ObservableModel(IObservableObject owner)
    {
        Owner = owner;
    }

    private void AddPropertyChangedEventHandler(PropertyChangedEventHandler handler)
    {
        // Lock-free add: the handler is combined into a snapshot, which is published only if the
        // field still holds that snapshot. If another thread changed the field meanwhile,
        // CompareExchange returns the newer value and the loop retries from it, so no concurrent
        // add or remove is lost.
        PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
        PropertyChangedEventHandler comparand;
        do
        {
            comparand = propertyChangedEvent;
            PropertyChangedEventHandler value = (PropertyChangedEventHandler)Delegate.Combine(comparand, handler);
            propertyChangedEvent = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value, comparand);
        } while (propertyChangedEvent != comparand);
    }

    private void RemovePropertyChangedEventHandler(PropertyChangedEventHandler handler)
    {
        PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
        PropertyChangedEventHandler comparand;
        do
        {
            comparand = propertyChangedEvent;
            // Same retry loop as adding; removing a handler that is not in the list leaves the
            // delegate unchanged.
            PropertyChangedEventHandler value = (PropertyChangedEventHandler)Delegate.Remove(comparand, handler);
            propertyChangedEvent = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value, comparand);
        } while (propertyChangedEvent != comparand);
    }

    public void InitializeDependencies()
    {
        Type runtimeType = Owner.GetType();
        // ConcurrentDictionary may run this factory more than once when two owners of a new type
        // initialize at the same time, though only one result is stored.
        PropertyChangedLinkDictionary = LinkDictionaryByType.GetOrAdd(runtimeType, type =>
        {
            PropertyDependencyTree<string, string> dependencyTreeDictionary = BindingHelper.GetPropertyKeyMap(type);
            Owner.InitializePropertyDependencyTree(dependencyTreeDictionary);
            return dependencyTreeDictionary;
        });
    }

    public void RegisterDependency<PropertyT, TPropertyItDependsOn>(PropertyDependencyTree<string, string> dependencyTreeDictionary, System.Linq.Expressions.Expression<Func<PropertyT>> raisePropertyName, System.Linq.Expressions.Expression<Func<TPropertyItDependsOn>> dependsOnName)
        => BindingHelper.AddDependency<PropertyT, TPropertyItDependsOn>(dependencyTreeDictionary, raisePropertyName, dependsOnName);

    public bool SetProperty<PropertyT>(ref PropertyT prop, PropertyT value, string raisePropertyName)
    {
        // Uses the type's default equality, so an equal value leaves the field untouched, raises
        // nothing and returns false.
        if (!EqualityComparer<PropertyT>.Default.Equals(prop, value))
        {
            prop = value;
            // Raised after the store so handlers reading the property see the new value.
            this.RaisePropertyChanged(raisePropertyName);
            return true;
        }
        return false;
    }

    public bool SetPropertyWithNameProvider<PropertyT, AnonymousT>(ref PropertyT prop, PropertyT value, Func<string> getRaisePropertyName, AnonymousT anonymousObject)
    {
        var raisePropertyName = AnonymousFunctionCallInfo(getRaisePropertyName, anonymousObject);
        return SetProperty<PropertyT>(ref prop, value, raisePropertyName);
    }

    public bool SetPropertyWithAccessors<T>(Func<T> getter, Action<T> setter, T value, string raisePropertyName)
    {
        // The getter runs once for the comparison; the setter runs only on a change, and before
        // the notification.
        if (!EqualityComparer<T>.Default.Equals(getter(), value))
        {
            setter(value);
            this.RaisePropertyChanged(raisePropertyName);
            return true;
        }
        return false;
    }

    public bool SetPropertyWithAccessorsAndNameProvider<PropertyT, AnonymousT>(Func<PropertyT> getter, Action<PropertyT> setter, PropertyT value, Func<string> getRaisePropertyName, AnonymousT anonymousObject)
    {
        var raisePropertyName = AnonymousFunctionCallInfo(getRaisePropertyName, anonymousObject);
        return SetPropertyWithAccessors<PropertyT>(getter, setter, value, raisePropertyName);
    }

    public void RaisePropertyChanged<AnonymousT>(Func<string> getRaisePropertyName, AnonymousT anonymousObject)
    {
        var raisePropertyName = AnonymousFunctionCallInfo(getRaisePropertyName, anonymousObject);
        RaisePropertyChanged(raisePropertyName);
    }

    public void RaisePropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);

        // A blank name is still sent to handlers but skips the link lookup. Linked names are
        // raised recursively and depth-first: if A links to B and B links to C, raising A raises
        // A, then B, then C.
        if (!string.IsNullOrWhiteSpace(propertyName))
        {
            if (PropertyChangedLinkDictionary.TryGetValue(propertyName, out var properties))
            {
                foreach (var item in properties)
                {
                    RaisePropertyChanged(item);
                }
            }
        }
    }

    /// <summary>
    /// The name comes from the cache whenever the same provider has run before; two properties
    /// passing the same anonymous type still get their own names.
    /// </summary>
    private static string AnonymousFunctionCallInfo<AnonymousT>(Func<string> getRaisePropertyName, AnonymousT anonymousObject)
    {
        var providerMethod = getRaisePropertyName.Method;
        // Keyed by the delegate's MethodInfo only, so delegates that share one method but capture
        // different targets all get whichever name was computed first.
        return PropertyGetterCollectionByType.GetOrAdd(providerMethod, method => getRaisePropertyName());
    }

    private void OnPropertyChanged(string propertyName)
    {
        // Copied to a local so that a handler removed on another thread after the null check
        // cannot make the call fail.
        PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
        if (propertyChangedEvent != null)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
            object sender = Owner.EventSenderOverride ?? Owner;
            propertyChangedEvent(sender, args);
        }
    }

    public string GetMemberName<PropertyT>(System.Linq.Expressions.Expression<Func<PropertyT>> expression) => ReflectionHelper.GetMemberName<PropertyT>(expression);

    public void AddPropertyChangedHandler(PropertyChangedEventHandler handler) => AddPropertyChangedEventHandler(handler);

    public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler) => RemovePropertyChangedEventHandler(handler);
}
