/*
 * Builds a built-in script object whose properties are script functions backed by delegates.
 * Create marks the object built-in and stores the given scope under a resolved property name.
 * RegisterFunctions must then be called to add the functions. Most functions first turn the
 * receiver into a script object with ValueConverter2.ToScriptObject. The function defined second
 * looks up, on its receiver, the property key used by the first, so the two share that key.
 */
using System;

internal sealed partial class FunctionRegistry2 : ScriptObject {
    public FunctionRegistry2(FormulaEngine engine)
        : base(engine)
    {
    }

    public static FunctionRegistry2 Create(FormulaEngine engine, ScriptScope scope) {
        FunctionRegistry2 registry = new FunctionRegistry2(engine);
        registry.SetIsBuiltIn(true);
        registry.DefineProperty(StringResolver.GetString(-997473005), (ScriptObject)scope, true, false, true);
        return registry;
    }

    public void RegisterFunctions() {
        // Undefined and null receivers get fixed strings and never reach ToScriptObject. Any other
        // receiver is converted, and its Name is formatted into a template string.
        DefineProperty(StringResolver.GetString(-997472990), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>((thisValue, args) => {
            if (thisValue == Defaults2.Undefined) {
                return StringResolver.GetString(-997467887);
            }
            if (thisValue == Defaults3.Null) {
                return StringResolver.GetString(-997467656);
            }
            ScriptObject target = ValueConverter2.ToScriptObject(GetEngine(), thisValue);
            return string.Format(StringResolver.GetString(-997467668), target.Name());
        })), true, false, true);
        DefineProperty(StringResolver.GetString(-997473019), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>((thisValue, args) => {
            ScriptObject target = ValueConverter2.ToScriptObject(GetEngine(), thisValue);
            // Fetches the property under the key registered above from the converted receiver. If
            // that value is not an IExpressionEvaluator, the callback throws a type error.
            // Otherwise it is invoked with the receiver as this and an empty argument list.
            return target.Get(StringResolver.GetString(-997472990)).As<IExpressionEvaluator>(new Action<FormulaValue>(value => {
                throw new ValidationFailedException(GetEngine().GetTypeError());
            })).Invoke(target, ArrayExtensions.Empty);
        })), true, false, true);
        DefineProperty(StringResolver.GetString(-997472158), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(GetSelf)), true, false, true);
        DefineProperty(StringResolver.GetString(-997467786), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(HasBinding), 1), true, false, true);
        DefineProperty(StringResolver.GetString(-997467811), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(IsPrototypeOf), 1), true, false, true);
        DefineProperty(StringResolver.GetString(-997467839), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(ValidateValue), 1), true, false, true);
        DefineProperty(StringResolver.GetString(-997467852), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(GetBindingFlag), 1), true, false, true);
    }

    /// <summary>
    /// Unlike HasBinding, a found binding alone is not enough. The result is true only when
    /// GetBoolean has a value and that value is true, so a missing binding and a null flag both
    /// give false.
    /// </summary>
    private FormulaValue GetBindingFlag(FormulaValue thisValue, FormulaValue[] args) {
        ScriptObject target = ValueConverter2.ToScriptObject(GetEngine(), thisValue);
        string name = ValueConverter2.ToStringValue(ArrayExtensions.GetAt(args, 0));
        BindingBase binding = target.FindBinding(name);
        if (ReferenceEquals(binding, BindingBase.NotFound)) {
            return false;
        }
        return binding.GetBoolean().HasValue && binding.GetBoolean().Value;
    }

    private FormulaValue GetSelf(FormulaValue thisValue, FormulaValue[] args) {
        return ValueConverter2.ToScriptObject(GetEngine(), thisValue);
    }

    private FormulaValue IsPrototypeOf(FormulaValue thisValue, FormulaValue[] args) {
        FormulaValue candidate = ArrayExtensions.GetAt(args, 0);
        if (!candidate.IsObject()) {
            return false;
        }
        ScriptObject current = candidate.AsObject();
        ScriptObject target = ValueConverter2.ToScriptObject(GetEngine(), thisValue);
        // The walk starts at the candidate's parent, so an object never counts as a prototype of
        // itself. For example, with candidate C, parent B and grandparent A, a target of A is
        // matched on the second step and gives true. Reaching a null parent gives false.
        do {
            current = current.GetParent();
            if (current == null) {
                return false;
            }
        } while (!ReferenceEquals(target, current));
        return true;
    }

    private FormulaValue ValidateValue(FormulaValue thisValue, FormulaValue[] args) {
        // Missing arguments fall back to Undefined, so calls with zero or one argument still work.
        FormulaValue value = args.Length != 0 ? args[0] : FormulaValue.Undefined;
        FormulaValue condition = args.Length > 1 ? args[1] : FormulaValue.Undefined;
        ValueConverter2.Validate(GetEngine(), value);
        // The second argument is validated only when supplied. An absent one still reaches
        // TrySetPrototype as Undefined.
        if (!condition.IsUndefined()) {
            ValueConverter2.Validate(GetEngine(), condition);
        }
        if (!value.IsObject()) {
            return value;
        }
        // For object values, a false result from TrySetPrototype turns into a type error instead
        // of being returned.
        if (!value.AsObject().TrySetPrototype(condition).IsTrue()) {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        }
        return value;
    }

    private FormulaValue HasBinding(FormulaValue thisValue, FormulaValue[] args) {
        ScriptObject target = ValueConverter2.ToScriptObject(GetEngine(), thisValue);
        string name = ValueConverter2.ToStringValue(ArrayExtensions.GetAt(args, 0));
        // True for any binding other than the NotFound sentinel, whatever its flag.
        return !ReferenceEquals(target.FindBinding(name), BindingBase.NotFound);
    }
}
