using System.Linq;

/// <summary>
/// Exposes a script object's properties as a key/value settings store.
/// </summary>
internal sealed class SettingsAdapter : SettingsStoreBase
{
    private readonly ScriptObject scriptObject;

    private readonly bool provideRootObject;

    public SettingsAdapter(FormulaEngine engine, ScriptObject scriptObject, bool provideRootObject) : base(engine)
    {
        this.scriptObject = scriptObject;

        this.provideRootObject = provideRootObject;
    }

    public override bool ContainsKey(string key)
    {
        return this.scriptObject.HasProperty(key);
    }

    public override void CreateBinding(string key, bool deletable = true)
    {
        // The new property is defined on the object itself and replaces any earlier value under
        // that key.
        this.scriptObject.DefineOwnProperty(key, new BindingBase(Defaults2.Undefined, true, true, deletable), true);
    }

    public override void SetObject(string key, FormulaValue newValue, bool throwOnError)
    {
        this.scriptObject.Put(key, newValue, throwOnError);
    }

    /// <summary>
    /// A missing key throws a validation error only when asked; otherwise it yields the default
    /// value rather than null.
    /// </summary>
    public override FormulaValue GetObject(string key, bool throwIfMissing)
    {
        if (this.scriptObject.HasProperty(key))
        {
            return this.scriptObject.Get(key);
        }

        if (throwIfMissing)
        {
            throw new ValidationFailedException(GetEngine().CreateError());
        }

        return Defaults2.Undefined;
    }

    public override bool RemoveKey(string key)
    {
        return this.scriptObject.Delete(key, false);
    }

    public override FormulaValue GetRootObject()
    {
        // The wrapped object is handed out as the root only when the constructor flag was true.
        if (provideRootObject)
        {
            return new FormulaValue(this.scriptObject);
        }

        return Defaults2.Undefined;
    }

    public override string[] GetKeys()
    {
        // With no property object the key list is empty rather than an error.
        if (this.scriptObject != null)
        {
            return this.scriptObject.GetOwnProperties().Select(pair => pair.Key).ToArray();
        }

        return new string[0];
    }
}
