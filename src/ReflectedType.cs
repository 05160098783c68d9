/*
 * Exposes a .NET type to the formula engine as a callable object. Calling it builds an instance: a
 * value type called with no arguments is created directly, and otherwise the constructor
 * candidates from the type binder are tried in order until one converts and runs. A property
 * lookup checks binder accessors first, which are retargeted at the Type. It then checks cached
 * members, then enum names, which are cached the first time they are found. Setting or deleting
 * entries is refused, and throws only in strict mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed class ReflectedType : ArgumentFunction, IExpressionFactory, IObjectProvider
{
    /// <summary>
    /// Holds only the enum-name bindings that GetProperty finds, filled lazily on first lookup.
    /// </summary>
    private readonly Dictionary<string, BindingBase> members = new Dictionary<string, BindingBase>();
    private Type targetType;
    private TypeBinder memberProvider;

    private ReflectedType(FormulaEngine engine) : base(engine, null, null, false)
    {
    }

    public Type GetTargetType() => this.targetType;

    private void SetTargetType(Type value) => this.targetType = value;

    public TypeBinder GetMemberProvider() => this.memberProvider;

    private void SetMemberProvider(TypeBinder value) => this.memberProvider = value;

    public object GetContext() => GetTargetType();

    /// <summary>
    /// Use this instead of the private constructor. It sets the type and binder and makes the
    /// object non-extensible. It also defines two properties with all three flags false, one
    /// holding 0 and one holding the object prototype.
    /// </summary>
    public static ReflectedType Create(FormulaEngine engine, Type type)
    {
        ReflectedType context = new ReflectedType(engine);
        context.SetTargetType(type);
        context.SetMemberProvider(engine.GetTypeBinder(type));
        context.SetExtensible(false);
        context.SetPrototype(engine.GetFunctionConstructor().GetPrototypeObject());
        context.DefineProperty(StringResolver.GetString(-997473114), 0, false, false, false);
        context.DefineProperty(StringResolver.GetString(-997472913), engine.GetObjectConstructor().GetPrototypeObject(), false, false, false);
        return context;
    }

    public override FormulaValue Invoke(FormulaValue self, FormulaValue[] args)
    {
        return this.Resolve(args);
    }

    public ScriptObject Resolve(FormulaValue[] args)
    {
        // A struct called with no arguments gets its default instance without any constructor
        // lookup.
        if (args.Length == 0 && GetTargetType().IsValueType)
        {
            object target = Activator.CreateInstance(GetTargetType());
            return ValueConverter2.ToScriptObject(GetEngine(), FormulaValue.FromObject(GetEngine(), target));
        }
        foreach (ExpressionState candidate in GetMemberProvider().GetConstructors().GetCandidates(GetEngine(), args))
        {
            // Candidates are tried in the binder's order, and the first one whose conversion and
            // invocation both succeed wins.
            object[] invokeArguments = new object[candidate.Arguments.Length];
            ParameterInfo[] parameters = candidate.Method.Parameters;
            try
            {
                for (int i = 0; i < candidate.Arguments.Length; i++)
                {
                    Type parameterType = parameters[i].ParameterType;
                    // FormulaValue parameters receive the script value as is; other values are
                    // converted with the invariant culture, so "1.5" converts the same on any
                    // machine locale.
                    if (parameterType == typeof(FormulaValue))
                    {
                        invokeArguments[i] = candidate.Arguments[i];
                    }
                    else
                    {
                        IFormatConverter typeConverter = GetEngine().GetFormatConverter();
                        invokeArguments[i] = typeConverter.ConvertValue(candidate.Arguments[i].GetValue(), parameterType, CultureInfo.InvariantCulture);
                    }
                }
                object created = candidate.Method.Method.Invoke(GetEngine(), null, invokeArguments.ToArray());
                return ValueConverter2.ToScriptObject(GetEngine(), FormulaValue.FromObject(GetEngine(), created));
            }
            catch
            {
                continue;
            }
        }
        // Reached when there are no candidates or every candidate failed.
        throw new ValidationFailedException(GetEngine().GetTypeError(), "cannot find candidates for calling member function");
    }

    public override bool TrySetEntry(string name, BindingBase binding, bool strict)
    {
        // Entries cannot be set directly: non-strict callers get false, and strict callers get an
        // exception.
        if (strict)
        {
            throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997458231));
        }
        return false;
    }

    public override bool Delete(string name, bool strict)
    {
        if (strict)
        {
            throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997458280));
        }
        return false;
    }

    public override void SetValue(string name, FormulaValue value, bool strict)
    {
        // When CanPut allows the write, the value goes to whatever binding GetProperty returns; a
        // refused write is silent unless strict.
        if (this.CanPut(name))
        {
            GetProperty(name).Value = value;
            return;
        }
        if (strict)
        {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        }
    }

    public override BindingBase GetProperty(string name)
    {
        BindingBase binding;
        // Binder accessors come first, so a type member shadows an enum name with the same
        // spelling.
        if (GetMemberProvider().TryGetAccessor(GetEngine(), name, out binding))
        {
            IDataSink sink = binding as IDataSink;
            if (sink != null)
            {
                // The sink is retargeted to the Type on every lookup.
                sink.SetTarget(GetContext());
            }
            return binding;
        }
        if (this.members.TryGetValue(name, out binding))
        {
            return binding;
        }
        if (GetTargetType().IsEnum)
        {
            Array values = Enum.GetValues(GetTargetType());
            Array names = Enum.GetNames(GetTargetType());
            // Names are matched case-sensitively by a linear scan; a hit is cached, so looking up
            // "Red" twice scans only once.
            for (int i = 0; i < values.Length; i++)
            {
                if (((string) names.GetValue(i)) == name)
                {
                    // Converting to int accepts any integral underlying type whose value fits in int.
                    binding = new BindingBase(Convert.ToInt32(values.GetValue(i), CultureInfo.InvariantCulture), false, false, false);
                    return AddMember(name, binding);
                }
            }
        }
        // Unknown names give Undefined, not null.
        return BindingBase.Undefined;
    }

    public override bool ContainsKey(string name)
    {
        // Enum names that have not been looked up yet are not in members, so they fall through to
        // the base check.
        if (GetMemberProvider().HasAccessor(name) || this.members.ContainsKey(name))
        {
            return true;
        }
        return base.ContainsKey(name);
    }

    private BindingBase AddMember(string name, BindingBase binding)
    {
        // Add throws on a duplicate, but GetProperty checks the cache before calling this, so each
        // name is added at most once.
        this.members.Add(name, binding);
        return binding;
    }

    public override string Name() => StringResolver.GetString(-997458313);
}
