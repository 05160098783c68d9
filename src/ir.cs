/*
 * Supplies a callable-object library for a formula engine, plus several small helper types. Create
 * builds a FunctionLibrary with the object prototype and one numeric property set to 0.
 * RegisterFunctions then attaches the function constructor and delegate-backed members that
 * convert, apply, call and bind a callable this value. Apply and Call unpack their arguments and
 * forward them to IExpressionEvaluator.Invoke, while Bind packages the target, a this value and
 * the leading arguments into a CompositeFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FunctionLibrary : ArgumentFunction
{
    public FunctionLibrary(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    /// <summary>
    /// Create does not call RegisterFunctions, so callers that want the members installed must call
    /// it on the returned instance.
    /// </summary>
    public static FunctionLibrary Create(FormulaEngine engine)
    {
        FunctionLibrary library = new FunctionLibrary(engine);
        library.SetExtensible(true);
        library.SetPrototype(engine.ObjectConstructor().GetPrototypeObject());
        // The property added under key -997473114 is the same one Bind reads from a target to size
        // the bound object's count, and Apply reads it from an array object.
        library.AddProperty(StringResolver.GetString(-997473114), 0, false, false, false);
        return library;
    }

    public void RegisterFunctions()
    {
        AddProperty(StringResolver.GetString(-997473005), Engine().FunctionConstructor(), true, false, true);
        AddProperty(StringResolver.GetString(-997472990), new DelegateFormulaFunction(Engine(), FunctionToString), true, false, true);
        AddProperty(StringResolver.GetString(-997469196), new DelegateFormulaFunction(Engine(), Apply, 2), true, false, true);
        AddProperty(StringResolver.GetString(-997469216), new DelegateFormulaFunction(Engine(), Call, 1), true, false, true);
        AddProperty(StringResolver.GetString(-997469219), new DelegateFormulaFunction(Engine(), Bind, 1), true, false, true);
    }

    private FormulaValue Bind(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // A this value that is not an IExpressionEvaluator makes TryCast run ThrowBindTypeError,
        // so binding a non-callable fails before anything is built.
        IExpressionEvaluator target = thisValue.TryCast<IExpressionEvaluator>(ThrowBindTypeError);
        FormulaValue boundThis = ArrayExtensions.GetAt(arguments, 0);
        // The bound object keeps the original callable as primary, the chosen this value as
        // secondary and every argument after the first as children; nothing is invoked here.
        CompositeFilter bound = new CompositeFilter(Engine());
        bound.SetExtensible(true);
        bound.SetPrimary(thisValue);
        bound.SetSecondary(boundThis);
        bound.SetChildren(arguments.Skip(1).ToArray());
        bound.SetPrototype(Engine().FunctionConstructor().FunctionPrototype());
        ArgumentFunction targetFunction = target as ArgumentFunction;
        if (targetFunction != null)
        {
            // The count is the target's own property value minus the pre-supplied arguments,
            // floored at 0. For example, a target reporting 3, bound with a this value and two
            // extra arguments, has arguments.Length 3, so 3 - 2 gives 1.
            double length = ValueConverter2.ToNumber(targetFunction.Get(StringResolver.GetString(-997473114))) - (arguments.Length - 1);
            bound.AddProperty(StringResolver.GetString(-997473114), Math.Max(length, 0d), false, false, false);
        }
        else
        {
            // Callable targets that are not ArgumentFunction have no property to read, so the
            // bound object reports 0.
            bound.AddProperty(StringResolver.GetString(-997473114), 0, false, false, false);
        }
        ArgumentFunction thrower = Engine().FunctionConstructor().ThrowTypeErrorFunction();
        // Both extra properties are defined with the engine's type-error-throwing function placed
        // in both BindingBase slots.
        bound.DefineOwnProperty(StringResolver.GetString(-997473152), new BindingBase(thrower, thrower, false, false), false);
        bound.DefineOwnProperty(StringResolver.GetString(-997473098), new BindingBase(thrower, thrower, false, false), false);
        return bound;
    }

    private FormulaValue FunctionToString(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // Only ArgumentFunction instances pass. The result is the resolved format string with no
        // arguments supplied, so it is the same for every function.
        if (!thisValue.Is<ArgumentFunction>())
            throw new ValidationFailedException(Engine().TypeError(), StringResolver.GetString(-997469226));
        return string.Format(StringResolver.GetString(-997469258), Array.Empty<object>());
    }

    private FormulaValue Apply(FormulaValue thisValue, FormulaValue[] arguments)
    {
        IExpressionEvaluator function = thisValue.TryCast<IExpressionEvaluator>(ThrowApplyTypeError);
        FormulaValue thisArgument = ArrayExtensions.GetAt(arguments, 0);
        FormulaValue argumentArray = ArrayExtensions.GetAt(arguments, 1);
        // A null or undefined second argument means no arguments, so the function runs with an
        // empty array.
        if (argumentArray == Defaults3.Null || argumentArray == Defaults2.Undefined)
            return function.Invoke(thisArgument, ArrayExtensions.Empty);
        // Any other value must be a ScriptObject. Its count property goes through ToUInt32, and
        // elements are read by the decimal string keys from "0" to count minus one, so a count of
        // 2 reads "0" and "1".
        ScriptObject arrayObject = argumentArray.TryCast<ScriptObject>(ThrowArrayTypeError);
        uint length = ValueConverter2.ToUInt32(arrayObject.Get(StringResolver.GetString(-997473114)));
        List<FormulaValue> values = new List<FormulaValue>();
        for (int index = 0; index < length; index++)
        {
            FormulaValue item = arrayObject.Get(index.ToString());
            values.Add(item);
        }
        return function.Invoke(thisArgument, values.ToArray());
    }

    private FormulaValue Call(FormulaValue thisValue, FormulaValue[] arguments)
    {
        IExpressionEvaluator function = thisValue.TryCast<IExpressionEvaluator>(ThrowCallTypeError);
        FormulaValue thisArgument = ArrayExtensions.GetAt(arguments, 0);
        // With no arguments at all, the empty array passes through unchanged. Otherwise the first
        // argument becomes the this value and is dropped from the forwarded list.
        FormulaValue[] callArguments = arguments.Length == 0 ? arguments : arguments.Skip(1).ToArray();
        return function.Invoke(thisArgument, callArguments);
    }

    /// <summary>
    /// Invoking the library object itself does nothing and yields undefined.
    /// </summary>
    public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] arguments)
    {
        return Defaults2.Undefined;
    }

    /// <summary>
    /// Each Throw helper ignores the offending value and raises a TypeError with no message; they
    /// differ only in which caller hands them to TryCast.
    /// </summary>
    private void ThrowBindTypeError(FormulaValue value)
    {
        throw new ValidationFailedException(Engine().TypeError());
    }

    private void ThrowApplyTypeError(FormulaValue value)
    {
        throw new ValidationFailedException(Engine().TypeError());
    }

    private void ThrowArrayTypeError(FormulaValue value)
    {
        throw new ValidationFailedException(Engine().TypeError());
    }

    private void ThrowCallTypeError(FormulaValue value)
    {
        throw new ValidationFailedException(Engine().TypeError());
    }
}

/// <summary>
/// Immutable one-value box whose equality comes from EqualityComparer&lt;T0&gt;.Default applied to
/// the held values. Only another ValueHolder3 of the same T0 can compare equal.
/// </summary>
internal sealed class ValueHolder3<T0>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 heldValue;

    [System.Diagnostics.DebuggerHidden]
    public ValueHolder3(T0 value)
    {
        heldValue = value;
    }

    public T0 Value
    {
        get { return heldValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        ValueHolder3<T0> other = obj as ValueHolder3<T0>;
        if (other != null)
            return EqualityComparer<T0>.Default.Equals(heldValue, other.heldValue);
        return false;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // The constant is added to the value's hash, and a null value hashes through the default
        // comparer instead of throwing.
        return -358444112 + EqualityComparer<T0>.Default.GetHashCode(heldValue);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        object[] formatArguments = new object[1];
        T0 current = heldValue;
        // A null value reaches the format as a null argument rather than having ToString called on
        // it.
        formatArguments[0] = current != null ? current.ToString() : null;
        return string.Format(null, StringResolver.GetString(-997486342), formatArguments);
    }
}

/// <summary>
/// Same shape as ValueHolder3 but with its own hash offset and format string, so it never equals a
/// ValueHolder3 that holds the same value.
/// </summary>
internal sealed class ValueWrapper<T0>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 wrappedValue;

    [System.Diagnostics.DebuggerHidden]
    public ValueWrapper(T0 value)
    {
        wrappedValue = value;
    }

    public T0 Value
    {
        get { return wrappedValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        ValueWrapper<T0> other = obj as ValueWrapper<T0>;
        if (other != null)
            return EqualityComparer<T0>.Default.Equals(wrappedValue, other.wrappedValue);
        return false;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        return -870050830 + EqualityComparer<T0>.Default.GetHashCode(wrappedValue);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        object[] formatArguments = new object[1];
        T0 current = wrappedValue;
        formatArguments[0] = current != null ? current.ToString() : null;
        return string.Format(null, StringResolver.GetString(-997483477), formatArguments);
    }
}

/// <summary>
/// Thrown with a fixed resolved message, while the variable parts travel separately through
/// CauseText and Detail.
/// </summary>
internal sealed class EvaluationException : Exception
{
    private readonly string causeText;
    private readonly string detail;

    internal EvaluationException(IIndexedSource source, string detail) : base(StringResolver.GetString(-997458115))
    {
        this.detail = detail;
        // The source is turned into text once, here, so later changes to it are not reflected, and
        // a null source throws during construction.
        causeText = source.ToString();
    }

    public string CauseText()
    {
        return causeText;
    }

    public string Detail()
    {
        return detail;
    }
}

public sealed class AlertViewModel : AlertViewModelBase<IEditAlertView>
{
    private readonly IModelObjectSource<PortfolioManager.DatabaseModel.AlertObject> source;
    private readonly ChangeLogWriter<PortfolioManager.DatabaseModel.AlertObject> changeLog;

    /// <summary>
    /// The base receives both the unit-of-work provider and the currently selected item from this
    /// same source.
    /// </summary>
    public AlertViewModel(IEditAlertView context, ViewContext2 viewContext, IModelObjectSource<PortfolioManager.DatabaseModel.AlertObject> source)
        : base(context, viewContext, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
        this.source = source;
        // The change-log writer is tied to the current session's user object and to this view
        // model's source.
        changeLog = AlertSource.CreateChangeLogWriter(Session.UserObject, this.source);
    }

    public override string Title => StringResolver.GetString(-997544123);
}

public abstract class DateRangeBase : PortfolioManager.Util.Binding.SimpleBindableObject
{
    private readonly DateRange range;

    protected DateRangeBase()
    {
        // One DateRange is created per instance and kept for its whole lifetime.
        range = new DateRange();
    }

    protected ITimeValidator Buffer()
    {
        // Returns the same DateRange instance that AddDates feeds, typed as ITimeValidator.
        return range;
    }

    public void AddDates(DateTime[] dates)
    {
        // The whole array is forwarded in one call, with the first argument fixed to true.
        range.ApplyDates(true, dates);
    }
}
