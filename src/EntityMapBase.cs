using System;
using System.Collections.Generic;

/// <summary>
/// Describes how a mapped type maps to a table: its columns and relations by name, plus property
/// bindings and items still waiting to be processed.
/// </summary>
public abstract class EntityMapBase<TSource> : IMetadataProvider where TSource : class
{
    private IReferenceHolder<TSource> mapping;

    /// <summary>
    /// The collections are created empty here and are only filled by callers; the getters never
    /// replace them.
    /// </summary>
    protected EntityMapBase(Type entityType, string tableName)
    {
        EntityType = entityType;
        TableName = tableName;

        ColumnsByName = new Dictionary<string, PropertyLink>();
        RelationsByName = new Dictionary<string, EnumerablePropertyLink>();
        Bindings = new PropertyDependencyTree<string, IStringCallback>();
        PendingItems = new List<IStringCallback>();
    }

    public Type EntityType { get; }

    public string TableName { get; }

    /// <summary>
    /// Left unset by the constructor; callers must assign it before reading keys.
    /// </summary>
    public Func<object, object> KeyAccessor { get; set; }

    public IReferenceHolder<TSource> GetMapping()
    {
        return mapping;
    }

    public void SetMapping(IReferenceHolder<TSource> value)
    {
        mapping = value;
    }

    public IPairMapper<PropertyLink, EnumerablePropertyLink> Lookup { get; set; }

    public Dictionary<string, PropertyLink> ColumnsByName { get; }

    public Dictionary<string, EnumerablePropertyLink> RelationsByName { get; }

    public PropertyDependencyTree<string, IStringCallback> Bindings { get; }

    public List<IStringCallback> PendingItems { get; }
}
