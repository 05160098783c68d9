/*
 * Holds a dictionary of ItemEntry values keyed by reference holders, created empty at
 * construction. GetEntries hands back that same instance, so callers read and change the link's
 * state directly.
 */
using System;
using System.Collections.Generic;

public sealed class EnumerablePropertyLink : PropertyLinkBase<System.Collections.IEnumerable>
{
    private readonly Dictionary<IReferenceHolder<object>, ItemEntry> _associationDictionary;

    public EnumerablePropertyLink(Type objectType, string command) : base(objectType, command)
    {
        _associationDictionary = new Dictionary<IReferenceHolder<object>, ItemEntry>();
    }

    public Dictionary<IReferenceHolder<object>, ItemEntry> GetEntries()
    {
        return _associationDictionary;
    }
}
