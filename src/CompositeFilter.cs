/*
 * Formula function that binds a primary value, a secondary value and an array of leading children,
 * then forwards each call to the primary. Invoke treats the primary as a function and passes the
 * secondary in place of the caller's context. Resolve treats the primary as an expression factory,
 * and IsNestedIn delegates to it directly.
 */
using System.Linq;

internal sealed class CompositeFilter : ArgumentFunction, IExpressionFactory
{
    public CompositeFilter(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    private FormulaValue primary;
    private FormulaValue secondary;
    private FormulaValue[] children;

    public FormulaValue GetPrimary()
    {
        return primary;
    }

    public void SetPrimary(FormulaValue value)
    {
        primary = value;
    }

    public FormulaValue GetSecondary()
    {
        return secondary;
    }

    public void SetSecondary(FormulaValue value)
    {
        secondary = value;
    }

    public FormulaValue[] GetChildren()
    {
        return children;
    }

    public void SetChildren(FormulaValue[] values)
    {
        children = values;
    }

    public override FormulaValue Invoke(FormulaValue context, FormulaValue[] arguments)
    {
        // The caller's context argument is not used, and GetSecondary() is passed in its place.
        ArgumentFunction function = GetPrimary().As<ArgumentFunction>(OnFunctionMismatch);
        // The stored children are passed first, followed by every argument in order.
        // A null children array throws here.
        return function.Invoke(GetSecondary(), GetChildren().Concat(arguments).ToArray());
    }

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        // As in Invoke, the children are placed before the arguments.
        IExpressionFactory factory = GetPrimary().As<IExpressionFactory>(OnFactoryMismatch);
        return factory.Resolve(GetChildren().Concat(arguments).ToArray());
    }

    public override bool IsNestedIn(FormulaValue value)
    {
        ArgumentFunction function = GetPrimary().As<ArgumentFunction>(OnNestingMismatch);
        return function.IsNestedIn(value);
    }

    /// <summary>
    /// Each mismatch handler is passed to As as its callback. It ignores its value and throws a
    /// ValidationFailedException that carries the engine's type error.
    /// </summary>
    private void OnFunctionMismatch(FormulaValue value)
    {
        throw new ValidationFailedException(GetEngine().GetTypeError());
    }

    private void OnFactoryMismatch(FormulaValue value)
    {
        throw new ValidationFailedException(GetEngine().GetTypeError());
    }

    private void OnNestingMismatch(FormulaValue value)
    {
        throw new ValidationFailedException(GetEngine().GetTypeError());
    }
}
