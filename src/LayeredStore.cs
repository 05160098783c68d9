/*
 * Holds a list of values, indexed from zero, plus a count entry, and fills them in lazily through
 * a callback that runs once, on first access. When writable, the first index for each distinct
 * name is also linked, through a fallback object of LazyBinding entries, to the repository entry
 * of that name. The overridden get, set and delete methods call EnsureLoaded and turn numeric ids
 * into invariant strings. While the store is writable and has a fallback, they keep the fallback
 * in step: reads take its value, data writes push to it, and deletes, accessor writes or
 * non-writable writes remove its entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class LayeredStore : ScriptObject
{
    /// <summary>
    /// Built in Create; EnsureLoaded runs it at most once, on the first get, set or delete.
    /// </summary>
    private readonly Action<LayeredStore> populateFunction;
    private bool hasPopulatedProperties;
    /// <summary>
    /// True means read-only; IsReadOnly and SetReadOnly both use it in that sense.
    /// </summary>
    private bool isReadOnly;
    /// <summary>
    /// Stays null when no name was bound; with IsReadOnly, it decides whether the overrides mirror
    /// into it or just defer to base.
    /// </summary>
    private ScriptObject parentProperties;
    public override string KindName => StringResolver.GetString(-997472897);

    private LayeredStore(FormulaEngine engine, Action<LayeredStore> populateFunction) : base(engine)
    {
        this.hasPopulatedProperties = false;
        this.populateFunction = populateFunction;
    }

    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }

    public void SetReadOnly(bool val)
    {
        this.isReadOnly = val;
    }

    public ScriptObject GetFallback()
    {
        return this.parentProperties;
    }

    private void SetFallback(ScriptObject val)
    {
        this.parentProperties = val;
    }

    protected override void EnsureLoaded()
    {
        // The flag is set before populateFunction runs, so the populate step's own DefineProperty and
        // TrySetEntry calls return here instead of recursing.
        if (this.hasPopulatedProperties)
            return;
        this.hasPopulatedProperties = true;
        this.populateFunction(this);
    }

    /// <summary>
    /// Builds the store without populating it. The lambda captures engine, names, values,
    /// repository, readOnly and count for later. Example: values of length 3 with names ["a","a"]
    /// defines indices 0 to 2. Only index 0 is bound to "a", because index 1 repeats the name and
    /// index 2 is past the end of names.
    /// </summary>
    public static LayeredStore Create(
      FormulaEngine engine,
      ArgumentFunction function,
      string[] names,
      FormulaValue[] values,
      SettingsStoreBase repository,
      bool readOnly)
    {
        int count = values.Length;
        LayeredStore store = new LayeredStore(engine, target =>
        {
            target.DefineProperty(StringResolver.GetString(-997473114), count, true, false, true);
            ScriptObject fallback = engine.GetObjectConstructor().Construct(ArrayExtensions.Empty);
            HashSet<string> boundNames = new HashSet<string>();
            // The uint-to-int comparison is done as long, so when count is 0 the bound is -1 and
            // no indexed entry is defined.
            for (uint index = 0U; index <= count - 1; index++)
            {
                FormulaValue val = values[(int)index];
                target.DefineProperty(index, val, true, true, true);
                if (index < names.Length)
                {
                    string key = names[(int)index];
                    // Only the first index carrying a given name is bound. Later duplicates and
                    // every index in a read-only store keep their plain value only.
                    if (!readOnly && !boundNames.Contains(key))
                    {
                        boundNames.Add(key);
                        // Both delegates ignore their first argument and capture key, so each
                        // access reads or writes the repository entry at that moment.
                        Func<FormulaValue, FormulaValue> read = unused => repository.GetObject(key, false);
                        Action<FormulaValue, FormulaValue> write = (unused, newValue) => repository.SetObject(key, newValue, true);
                        LazyBinding binding = new LazyBinding(engine, read, write);
                        binding.SetConfigurable(new bool?(true));
                        fallback.TrySetById(index, binding, false);
                    }
                }
            }
            // When no binding was made, the fallback stays unattached, so GetFallback returns null
            // and every override takes the plain base path.
            if (boundNames.Count > 0)
                target.SetFallback(fallback);
            if (!readOnly)
            {
                target.DefineProperty(StringResolver.GetString(-997473131), (FormulaValue)(ScriptObject)function, true, false, true);
                return;
            }
            // In a read-only store, two named entries get bindings built from the engine's type
            // error thrower, with their two flags set false, instead of the function entry.
            ArgumentFunction inherited = engine.GetFunctionConstructor().GetTypeErrorThrower();
            target.TrySetEntry(StringResolver.GetString(-997473152), new BindingBase((FormulaValue)(ScriptObject)inherited, (FormulaValue)(ScriptObject)inherited, new bool?(false), new bool?(false)), false);
            target.TrySetEntry(StringResolver.GetString(-997473131), new BindingBase((FormulaValue)(ScriptObject)inherited, (FormulaValue)(ScriptObject)inherited, new bool?(false), new bool?(false)), false);
        });
        // These run right after construction, before populateFunction has run.
        store.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        store.SetExtensible(true);
        store.SetReadOnly(readOnly);
        return store;
    }

    public override BindingBase GetById(uint index)
    {
        EnsureLoaded();
        // Ids go through invariant-culture strings, so index 12 and the key "12" reach the same
        // entry.
        return GetProperty(index.ToString(CultureInfo.InvariantCulture));
    }

    public override BindingBase GetProperty(string index)
    {
        EnsureLoaded();
        if (!IsReadOnly() && GetFallback() != null)
        {
            BindingBase v = base.GetProperty(index);
            if ((object)v == (object)BindingBase.Undefined)
                return v;
            // If the fallback holds the key, the local binding's Value is overwritten with the
            // fallback's current member, which for a LazyBinding is read from the repository.
            if ((object)GetFallback().GetProperty(index) != (object)BindingBase.Undefined)
                v.Value = GetFallback().GetMember(index);
            return v;
        }
        return base.GetProperty(index);
    }

    public override void SetById(
      uint index,
      FormulaValue val,
      bool bThrow)
    {
        EnsureLoaded();
        SetValue(index.ToString(CultureInfo.InvariantCulture), val, bThrow);
    }

    public override void SetValue(
      string indexString,
      FormulaValue val,
      bool throwOnFail)
    {
        EnsureLoaded();
        if (!CanPut(indexString))
        {
            if (throwOnFail)
                throw new ValidationFailedException(GetEngine().GetTypeError());
        }
        else
        {
            // This lookup goes through the GetProperty override, so a linked index sees the
            // fallback's value first.
            BindingBase current = GetProperty(indexString);
            // Bindings where IsData is true are replaced by a plain binding with unset flags rather
            // than being written through.
            if (current.IsData())
            {
                BindingBase val1 = new BindingBase(val, default(bool?), default(bool?), default(bool?));
                TrySetEntry(indexString, val1, throwOnFail);
            }
            else
            {
                BindingBase binding;
                // A missing local entry falls back to the lookup through GetPrototype, so a setter found
                // there still runs.
                if ((object)current == (object)BindingBase.Undefined && GetPrototype() != null)
                    binding = GetPrototype().GetBinding(indexString);
                else
                    binding = current;
                // An accessor's setter is invoked with this store as receiver and val as its only
                // argument. Otherwise a new binding with all three flags true is stored.
                if (binding.IsAccessor())
                {
                    binding.GetSetter().As<IExpressionEvaluator>().Invoke(new FormulaValue(this), new FormulaValue[1] { val });
                }
                else
                {
                    BindingBase binding2 = new BindingBase(val, new bool?(true), new bool?(true), new bool?(true));
                    TrySetEntry(indexString, binding2, throwOnFail);
                }
            }
        }
    }

    public override bool TrySetById(
      uint index,
      BindingBase keyvalue,
      bool bThrow)
    {
        EnsureLoaded();
        return TrySetEntry(index.ToString(CultureInfo.InvariantCulture), keyvalue, bThrow);
    }

    public override bool TrySetEntry(
      string indexString,
      BindingBase keyvalue,
      bool bThrow)
    {
        EnsureLoaded();
        if (!IsReadOnly() && GetFallback() != null)
        {
            ScriptObject getParentProperties = this.GetFallback();
            // Membership is read before the base write, so the later choices reflect the fallback
            // as it was before this call.
            bool flag = getParentProperties.ContainsKey(indexString);
            if (!base.TrySetEntry(indexString, keyvalue, false) && bThrow)
                throw new ValidationFailedException(GetEngine().GetTypeError());
            if (flag)
            {
                // Writing an accessor unlinks the index: the fallback entry is deleted, so later
                // reads stop pulling from the repository.
                if (keyvalue.IsAccessor())
                {
                    getParentProperties.Delete(indexString, false);
                }
                else
                {
                    // Only a concrete value is pushed to the fallback. A null or Undefined Value
                    // leaves the repository entry as it was.
                    if (keyvalue.Value != (FormulaValue)null && keyvalue.Value != Defaults2.Undefined)
                        getParentProperties.SetValue(indexString, keyvalue.Value, bThrow);
                    bool? nullable = keyvalue.GetWritable();
                    // An explicit writable of false unlinks the index after any value has been
                    // pushed.
                    if (nullable.HasValue && !nullable.Value)
                        getParentProperties.Delete(indexString, false);
                }
            }
            return true;
        }
        return base.TrySetEntry(indexString, keyvalue, bThrow);
    }

    public override bool DeleteById(
      uint index,
      bool bSet)
    {
        EnsureLoaded();
        return Delete(index.ToString(CultureInfo.InvariantCulture), bSet);
    }

    public override bool Delete(string indexString, bool bSet)
    {
        EnsureLoaded();
        if (!IsReadOnly() && GetFallback() != null)
        {
            ScriptObject getParentProperties = this.GetFallback();
            bool flag = getParentProperties.ContainsKey(indexString);
            bool x = base.Delete(indexString, bSet);
            // The fallback entry is removed only when the local delete succeeded and the fallback
            // held the key.
            if (x & flag)
                getParentProperties.Delete(indexString, false);
            return x;
        }
        return base.Delete(indexString, bSet);
    }
}
