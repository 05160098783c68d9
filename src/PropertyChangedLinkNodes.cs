using System;
using System.Collections.Generic;

/// <summary>
/// Holds a reference to an item for the PropertyChangedLinks graph: WeakHolder holds it weakly,
/// WeakItemReference strongly. Equal holders hold equal items.
/// </summary>
public interface IReferenceHolder<T> where T : class
{
    void SetItem(T value);

    bool TryGetItem(out T value);
}

/// <summary>
/// What the PropertyChangedLinks graph reads of a link: the property getter, the child property
/// and collection links, the bindings per property name and the callbacks of the link itself.
/// </summary>
public interface IPropertyLink
{
    Func<object, object> PropertyGetter { get; set; }

    Dictionary<string, PropertyLink> PropertyLinks { get; }

    Dictionary<string, EnumerablePropertyLink> EnumerableLinks { get; }

    PropertyDependencyTree<string, IStringCallback> Bindings { get; }

    List<IStringCallback> Callbacks { get; }
}

/// <summary>
/// A link of the PropertyChangedLinks graph to a property holding one object (not a collection).
/// </summary>
public sealed class PropertyLink : PropertyLinkBase<object>
{
    public PropertyLink(Type declaringType, string propertyName)
        : base(declaringType, propertyName)
    {
    }
}

/// <summary>
/// Per watched object and property name: the callbacks to notify and the property and collection
/// links that read the property.
/// </summary>
public sealed class PropertyEntry
{
    private readonly HashSet<IStringCallback> callbacks = new HashSet<IStringCallback>();
    private readonly HashSet<PropertyLink> propertyLinks = new HashSet<PropertyLink>();
    private readonly HashSet<EnumerablePropertyLink> enumerableLinks = new HashSet<EnumerablePropertyLink>();

    public HashSet<IStringCallback> GetCallbacks()
    {
        return callbacks;
    }

    public HashSet<PropertyLink> GetPropertyLinks()
    {
        return propertyLinks;
    }

    public HashSet<EnumerablePropertyLink> GetEnumerableLinks()
    {
        return enumerableLinks;
    }
}

/// <summary>
/// The key of a watched object in the PropertyChangedLinks graph, caching the node found for it.
/// An object given directly is held weakly.
/// </summary>
public sealed class ObjectNodeRef
{
    private readonly IReferenceHolder<object> reference;
    private PropertyNode state;

    public ObjectNodeRef(IReferenceHolder<object> reference)
    {
        this.reference = reference;
    }

    public ObjectNodeRef(object item)
        : this(new WeakHolder<object>(item))
    {
    }

    public IReferenceHolder<object> GetReference()
    {
        return reference;
    }

    public PropertyNode GetState()
    {
        return state;
    }

    public void SetState(PropertyNode value)
    {
        state = value;
    }
}
