/*
 * Holds a fixed argument description (name, value type, mandatory flag) and merges an array of
 * key-to-collection dictionaries into one PropertyDependencyTree by adding every entry in array
 * order.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;

public sealed class ArgumentSpec
{
    private readonly string _name;
    private readonly Type _type;
    private readonly bool _isMandatory;

    /// <summary>
    /// Parameter order is flag, name, type, unlike the field order; none can change after
    /// construction.
    /// </summary>
    public ArgumentSpec(bool pIsMandatory, string pName, Type pType)
    {
        _isMandatory = pIsMandatory;
        _name = pName;
        _type = pType;
    }

    public string GetName()
    { return _name; }

    public Type GetValueType()
    { return _type; }

    public bool IsMandatory()
    { return _isMandatory; }

}

internal sealed class DictionaryMerger {
    public static PropertyDependencyTree<TKey, TValue> Merge<TKey, TValue>(IReadOnlyDictionary<TKey, IReadOnlyCollection<TValue>>[] pDictionaries) 
    {
        // An empty array returns this tree with nothing added; a null array throws
        // NullReferenceException when the foreach starts.
        var fResult = new PropertyDependencyTree<TKey, TValue>();

        foreach (var fDictionary in pDictionaries)
            foreach (var fKeyValuePair in fDictionary)
                fResult.AddRange(fKeyValuePair.Key, fKeyValuePair.Value);

        return fResult;
    }
}
