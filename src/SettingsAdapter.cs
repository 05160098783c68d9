using System.Linq;

/// <summary>
/// Exposes a script object's properties as a key/value settings store.
/// </summary>
internal sealed class SettingsAdapter : SettingsStoreBase
{
    private readonly ScriptObject property;

    private readonly bool isEqual;

    public SettingsAdapter(FormulaEngine engine, ScriptObject property, bool editedCheck) : base(engine)
    {
        this.property = property;

        isEqual = editedCheck;
    }

    public override bool ContainsKey(string key)
    {
        return this.property.HasProperty(key);
    }

    public override void CreateBinding(string key, bool deletable = true)
    {
        // The new property is defined on the object itself and replaces any earlier value under
        // that key.
        this.property.DefineOwnProperty(key, new BindingBase(Defaults2.DefaultKind, true, true, deletable), true);
    }

    public override void SetObject(string key, FormulaValue newValue, bool throwOnError)
    {
        this.property.Put(key, newValue, throwOnError);
    }

    /// <summary>
    /// A missing key throws a validation error only when asked; otherwise it yields the default
    /// value rather than null.
    /// </summary>
    public override FormulaValue GetObject(string key, bool throwIfMissing)
    {
        if (this.property.HasProperty(key))
        {
            return this.property.Get(key);
        }

        if (throwIfMissing)
        {
            throw new ValidationFailedException(GetEngine().CreateError());
        }

        return Defaults2.DefaultKind;
    }

    public override bool RemoveKey(string key)
    {
        return this.property.Delete(key, false);
    }

    public override FormulaValue GetRootObject()
    {
        // The wrapped object is handed out as the root only when the constructor flag was true.
        if (isEqual)
        {
            return new FormulaValue(this.property);
        }

        return Defaults2.DefaultKind;
    }

    public override string[] GetKeys()
    {
        // With no property object the key list is empty rather than an error.
        if (this.property != null)
        {
            return this.property.GetOwnProperties().Select(pair => pair.Key).ToArray();
        }

        return new string[0];
    }
}
