/*
 * Holds named settings in a dictionary of entries with a value and mutable and deletable flags.
 * Mutable entries accept SetObject. AddUnsetEntry makes read-only entries that read as unset until
 * UpdateValue, which ignores the flags, gives them a value.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each entry uses IsMutable as "writable" and IsDeletable as "removable"; Value holds the value.
/// </summary>
internal sealed class SettingsStore : SettingsStoreBase {
    /// <summary>
    /// The keys are compared with the dictionary's default string comparer, so they are
    /// case-sensitive.
    /// </summary>
    private readonly IDictionary<string, ScopeEntry> entries = new Dictionary<string, ScopeEntry>();

    public SettingsStore(FormulaEngine aModel) : base(aModel) { }

    public override bool ContainsKey(string aKey) {
        return entries.ContainsKey(aKey);
    }

    /// <summary>
    /// Adds a new writable entry holding the default value; Add throws if
    /// the key already exists.
    /// </summary>
    public override void CreateBinding(string aKey, bool aRemovable = false) {
        ScopeEntry entry = new ScopeEntry();
        entry.Value = Defaults2.Undefined;
        entry.IsDeletable = aRemovable;
        entry.IsMutable = true;
        entries.Add(aKey, entry);
    }

    public override void SetObject(string aKey, FormulaValue aValue, bool aThrowIfReadOnly) {
        // A missing key throws KeyNotFoundException from the indexer. The same holds in GetObject
        // and UpdateValue.
        ScopeEntry entry = entries[aKey];
        if (entry.IsMutable) {
            entry.Value = aValue;
            return;
        }
        // A write to a read-only entry is silently ignored unless the caller asks for an error.
        if (aThrowIfReadOnly)
            throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997459254));
    }

    public override FormulaValue GetObject(string aKey, bool aThrowIfUnset) {
        ScopeEntry entry = entries[aKey];
        // Only a read-only entry still holding Undefined counts as unset. A mutable entry holding
        // Undefined just returns Undefined, with no error.
        if (!entry.IsMutable && entry.Value == Defaults2.Undefined) {
            if (aThrowIfUnset)
                throw new ValidationFailedException(GetEngine().GetReferenceError(), StringResolver.GetString(-997459312));
            return Defaults2.Undefined;
        }
        return entry.Value;
    }

    public override bool RemoveKey(string aKey) {
        ScopeEntry entry;
        // Removing an absent key reports success; only an existing non-deletable entry returns
        // false.
        if (!entries.TryGetValue(aKey, out entry))
            return true;
        if (!entry.IsDeletable)
            return false;
        entries.Remove(aKey);
        return true;
    }

    public override FormulaValue GetRootObject() {
        return Defaults2.Undefined;
    }

    /// <summary>
    /// The entry stays read-only and undeletable, so SetObject cannot change it; only UpdateValue
    /// can.
    /// </summary>
    public void AddUnsetEntry(string aKey) {
        ScopeEntry entry = new ScopeEntry();
        entry.Value = Defaults2.Undefined;
        entry.IsMutable = false;
        entry.IsDeletable = false;
        entries.Add(aKey, entry);
    }

    public void UpdateValue(string aKey, FormulaValue aValue) {
        entries[aKey].Value = aValue;
    }

    /// <summary>
    /// Returns a copy of the keys, so the caller may change the store while iterating the array.
    /// </summary>
    public override string[] GetKeys() {
        return entries.Keys.ToArray();
    }
}
