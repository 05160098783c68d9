using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A callable script value: a function object or a .NET function exposed to formulas.
/// </summary>
internal interface IExpressionEvaluator
{
    FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments);
}

/// <summary>
/// A script value that builds new objects when called with new.
/// </summary>
internal interface IExpressionFactory
{
    ScriptObject Resolve(FormulaValue[] arguments);
}

/// <summary>
/// An object of the formula engine: named bindings, a parent (prototype) and an extensible flag.
/// Reading a member walks the parent chain; writing one respects the bindings' flags.
/// </summary>
public class ScriptObject
{
    private readonly Dictionary<string, BindingBase> bindings = new Dictionary<string, BindingBase>();
    private FormulaEngine engine;
    private ScriptObject prototype;
    private bool extensible;
    private bool builtIn;

    public ScriptObject()
    {
    }

    public ScriptObject(FormulaEngine engine)
    {
        this.engine = engine;
    }

    public FormulaEngine GetEngine() => engine;
    public FormulaEngine Engine() => engine;

    public ScriptObject Prototype() => prototype;
    public ScriptObject GetPrototype() => prototype;
    public ScriptObject Parent() => prototype;
    public ScriptObject GetParent() => prototype;

    public void SetPrototype(ScriptObject value) => prototype = value;

    /// <summary>
    /// Gives the object a new parent (null for none). Refused (false) when the object is closed
    /// or the new parent would have the object above itself.
    /// </summary>
    public FormulaValue TrySetPrototype(FormulaValue parent)
    {
        ScriptObject next = parent.IsObject() ? parent.AsObject() : null;
        if (ReferenceEquals(next, prototype)) return true;
        if (!extensible) return false;
        for (ScriptObject current = next; current != null; current = current.prototype)
        {
            if (ReferenceEquals(current, this)) return false;
        }

        prototype = next;
        return true;
    }

    public bool IsExtensible() => extensible;
    public void SetExtensible(bool value) => extensible = value;

    public bool IsBuiltIn() => builtIn;
    public void SetIsBuiltIn(bool value) => builtIn = value;

    /// <summary>The class name of the object; the other name members fall back to it in turn.</summary>
    public virtual string KindName => "Object";
    public virtual string Name() => KindName;
    public virtual string GetDisplayName() => Name();
    public virtual string GetTypeName() => GetDisplayName();
    public virtual string Label => GetTypeName();
    public virtual string GetFunctionName() => Label;
    public virtual string GetLabel() => GetFunctionName();
    public virtual string GetDisplayKind() => GetLabel();
    public virtual string GetName() => GetDisplayKind();
    public string GetClassName() => GetName();

    protected virtual void EnsureLoaded()
    {
    }

    public IEnumerable<KeyValuePair<string, BindingBase>> GetOwnProperties()
    {
        EnsureLoaded();
        return bindings;
    }

    public IEnumerable<KeyValuePair<string, BindingBase>> OwnProperties() => GetOwnProperties();

    /// <summary>The object's own binding of a name, or BindingBase.Undefined.</summary>
    public virtual BindingBase GetProperty(string name)
    {
        EnsureLoaded();
        BindingBase binding;
        return bindings.TryGetValue(name, out binding) ? binding : BindingBase.Undefined;
    }

    public virtual BindingBase GetById(uint index) => GetProperty(index.ToString(CultureInfo.InvariantCulture));

    public BindingBase GetOwnProperty(string name) => GetProperty(name);
    public BindingBase FindBinding(string name) => GetProperty(name);

    /// <summary>The binding of a name on the object or its nearest parent that has it.</summary>
    public BindingBase GetBinding(string name)
    {
        for (ScriptObject current = this; current != null; current = current.prototype)
        {
            BindingBase binding = current.GetProperty(name);
            if (!ReferenceEquals(binding, BindingBase.Undefined))
            {
                return binding;
            }
        }

        return BindingBase.Undefined;
    }

    public virtual bool ContainsKey(string name) => !ReferenceEquals(GetProperty(name), BindingBase.Undefined);

    public bool HasProperty(string name) => !ReferenceEquals(GetBinding(name), BindingBase.Undefined);

    /// <summary>The value of a member: a data binding's value, a getter's result or undefined.</summary>
    public virtual FormulaValue GetMember(string name)
    {
        BindingBase binding = GetBinding(name);
        if (ReferenceEquals(binding, BindingBase.Undefined))
        {
            return FormulaValue.Undefined;
        }

        if (binding.IsAccessor())
        {
            IExpressionEvaluator getter = binding.GetGetter() == null ? null : binding.GetGetter().As<IExpressionEvaluator>();
            return getter == null ? FormulaValue.Undefined : getter.Invoke(new FormulaValue(this), ArrayExtensions.Empty);
        }

        return binding.Value ?? FormulaValue.Undefined;
    }

    public virtual FormulaValue GetMember(uint index) => GetMember(index.ToString(CultureInfo.InvariantCulture));
    public FormulaValue Get(string name) => GetMember(name);

    /// <summary>Whether a write of the name would be taken.</summary>
    public virtual bool CanPut(string name)
    {
        BindingBase own = GetProperty(name);
        if (!ReferenceEquals(own, BindingBase.Undefined))
        {
            if (own.IsAccessor())
            {
                return own.GetSetter() != null && !own.GetSetter().IsUndefined();
            }

            return own.IsWritable();
        }

        BindingBase inherited = prototype == null ? BindingBase.Undefined : prototype.GetBinding(name);
        if (ReferenceEquals(inherited, BindingBase.Undefined))
        {
            return extensible;
        }

        if (inherited.IsAccessor())
        {
            return inherited.GetSetter() != null && !inherited.GetSetter().IsUndefined();
        }

        return extensible && inherited.IsWritable();
    }

    /// <summary>Writes a member; a refused write throws a type error when strict.</summary>
    public virtual void SetValue(string name, FormulaValue value, bool strict)
    {
        if (!CanPut(name))
        {
            if (strict)
            {
                throw new ValidationFailedException(engine.GetTypeError());
            }

            return;
        }

        BindingBase own = GetProperty(name);
        if (!ReferenceEquals(own, BindingBase.Undefined) && own.IsData())
        {
            own.Value = value;
            return;
        }

        BindingBase binding = GetBinding(name);
        if (!ReferenceEquals(binding, BindingBase.Undefined) && binding.IsAccessor())
        {
            binding.GetSetter().As<IExpressionEvaluator>().Invoke(new FormulaValue(this), new[] { value });
            return;
        }

        TrySetEntry(name, new BindingBase(value, true, true, true), strict);
    }

    public void Put(string name, FormulaValue value, bool strict) => SetValue(name, value, strict);

    public virtual void SetById(uint index, FormulaValue value, bool strict) => SetValue(index.ToString(CultureInfo.InvariantCulture), value, strict);

    /// <summary>Defines or replaces an own binding; refused on a closed object or a fixed binding.</summary>
    public virtual bool TrySetEntry(string name, BindingBase binding, bool strict)
    {
        BindingBase current = GetProperty(name);
        if (ReferenceEquals(current, BindingBase.Undefined))
        {
            if (!extensible)
            {
                if (strict) throw new ValidationFailedException(engine.GetTypeError());
                return false;
            }

            bindings[name] = binding;
            return true;
        }

        if (!current.IsConfigurable() && !(current.IsData() && current.IsWritable() && binding.IsData()))
        {
            if (strict) throw new ValidationFailedException(engine.GetTypeError());
            return false;
        }

        if (current.IsData() && binding.IsData() && !current.IsConfigurable())
        {
            current.Value = binding.Value;
            return true;
        }

        bindings[name] = binding;
        return true;
    }

    public bool DefineOwnProperty(string name, BindingBase binding, bool strict) => TrySetEntry(name, binding, strict);

    public virtual bool TrySetById(uint index, BindingBase binding, bool strict) => TrySetEntry(index.ToString(CultureInfo.InvariantCulture), binding, strict);

    /// <summary>Removes an own binding; a fixed one is kept (and throws when strict).</summary>
    public virtual bool Delete(string name, bool strict)
    {
        BindingBase current = GetProperty(name);
        if (ReferenceEquals(current, BindingBase.Undefined))
        {
            return true;
        }

        if (current.IsConfigurable())
        {
            bindings.Remove(name);
            return true;
        }

        if (strict)
        {
            throw new ValidationFailedException(engine.GetTypeError());
        }

        return false;
    }

    public virtual bool DeleteById(uint index, bool strict) => Delete(index.ToString(CultureInfo.InvariantCulture), strict);

    /// <summary>Adds a data binding directly, with no checks.</summary>
    public void DefineProperty(string name, FormulaValue value, bool writable, bool enumerable, bool configurable)
    {
        bindings[name] = new BindingBase(value, writable, enumerable, configurable);
    }

    public void DefineProperty(string name, BindingBase binding) => bindings[name] = binding;
    public void SetValue(string name, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(name, value, writable, enumerable, configurable);
    public bool DefineOwnProperty(uint index, BindingBase binding, bool strict) => TrySetById(index, binding, strict);
    public void DefineConstant(string name, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(name, value, writable, enumerable, configurable);
    public void SetMember(string name, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(name, value, writable, enumerable, configurable);
    public void DefineProperty(uint index, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(index.ToString(CultureInfo.InvariantCulture), value, writable, enumerable, configurable);
    public void AddProperty(string name, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(name, value, writable, enumerable, configurable);
    public void AddParameter(string name, FormulaValue value, bool writable, bool enumerable, bool configurable) => DefineProperty(name, value, writable, enumerable, configurable);

    /// <summary>The default value of the object: the result of its own conversion, else its text.</summary>
    public virtual FormulaValue GetDefaultValue(ConversionHint hint)
    {
        return "[object " + GetName() + "]";
    }
}

/// <summary>
/// A binding of a script object's member: a value with writable, enumerable and configurable
/// flags, or a getter and setter pair. Undefined (also NotFound, Empty) stands for no binding.
/// </summary>
public class BindingBase
{
    public static readonly BindingBase Undefined = new BindingBase(null, (bool?)null, null, null);
    public static readonly BindingBase NotFound = Undefined;
    public static readonly BindingBase Empty = Undefined;

    private FormulaValue value;
    private readonly FormulaValue getter;
    private readonly FormulaValue setter;
    private bool? writable;
    private bool? enumerable;
    private bool? configurable;

    protected BindingBase()
    {
    }

    public BindingBase(FormulaValue value, bool? writable, bool? enumerable, bool? configurable)
    {
        this.value = value;
        this.writable = writable;
        this.enumerable = enumerable;
        this.configurable = configurable;
    }

    public BindingBase(FormulaValue getter, FormulaValue setter, bool? enumerable, bool? configurable)
    {
        this.getter = getter;
        this.setter = setter;
        this.enumerable = enumerable;
        this.configurable = configurable;
    }

    public virtual FormulaValue Value
    {
        get { return value; }
        set { this.value = value; }
    }

    public FormulaValue GetGetter() => getter;
    public FormulaValue GetSetter() => setter;

    public bool IsAccessor() => getter != null || setter != null;
    public bool IsData() => !IsAccessor();

    public bool? GetWritable() => writable;
    public bool IsWritable() => writable.HasValue && writable.Value;
    public void SetCanWrite(bool? value) => writable = value;
    public void SetWritable(bool? value) => writable = value;
    public void SetIndexed(bool value) => writable = value;

    public bool? IsEnumerable() => enumerable;
    public bool? GetBoolean() => enumerable;

    public bool IsConfigurable() => configurable.HasValue && configurable.Value;
    public void SetConfigurable(bool? value) => configurable = value;

    /// <summary>Converts a formula value to a .NET type for a CLR member.</summary>
    public static object ConvertValue(FormulaEngine engine, FormulaValue value, Type type)
    {
        return engine.GetConverter().Convert(value.GetValue(), type, CultureInfo.InvariantCulture);
    }
}
