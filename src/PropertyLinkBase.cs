using System;
using System.Collections.Generic;

/// <summary>
/// A link of the PropertyChangedLinks graph to one property of a declaring type: its child property
/// and enumerable links by name, plus property bindings and the link's own callbacks.
/// </summary>
public abstract class PropertyLinkBase<TSource> : IPropertyLink where TSource : class
{
    private IReferenceHolder<TSource> target;

    /// <summary>
    /// The collections are created empty here and are only filled by callers; the getters never
    /// replace them.
    /// </summary>
    protected PropertyLinkBase(Type declaringType, string propertyName)
    {
        DeclaringType = declaringType;
        PropertyName = propertyName;

        PropertyLinks = new Dictionary<string, PropertyLink>();
        EnumerableLinks = new Dictionary<string, EnumerablePropertyLink>();
        Bindings = new PropertyDependencyTree<string, IStringCallback>();
        Callbacks = new List<IStringCallback>();
    }

    public Type DeclaringType { get; }

    public string PropertyName { get; }

    /// <summary>
    /// Left unset by the constructor; callers must assign it before reading the property.
    /// </summary>
    public Func<object, object> PropertyGetter { get; set; }

    public IReferenceHolder<TSource> GetTarget()
    {
        return target;
    }

    public void SetTarget(IReferenceHolder<TSource> value)
    {
        target = value;
    }

    public IPairMapper<PropertyLink, EnumerablePropertyLink> Parent { get; set; }

    public Dictionary<string, PropertyLink> PropertyLinks { get; }

    public Dictionary<string, EnumerablePropertyLink> EnumerableLinks { get; }

    public PropertyDependencyTree<string, IStringCallback> Bindings { get; }

    public List<IStringCallback> Callbacks { get; }
}
