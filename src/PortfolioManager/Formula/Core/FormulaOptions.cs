/// <summary>
/// The decimal constructor of the formula engine: called, it converts its argument to a decimal;
/// with new, it makes a decimal object (DetailedItemEntry) whose prototype is FunctionLibrary2.
/// </summary>
internal sealed class FormulaOptions : ArgumentFunction, IExpressionFactory
{
    private FunctionLibrary2 prototype;

    public FormulaOptions(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    public static FormulaOptions Create(FormulaEngine engine)
    {
        FormulaOptions constructor = new FormulaOptions(engine);
        constructor.SetExtensible(true);
        constructor.SetPrototype(engine.GetFunctions().GetPrototypeObject());
        constructor.prototype = FunctionLibrary2.Create(engine, constructor);
        return constructor;
    }

    public FunctionLibrary2 GetPrototypeObject() => prototype;

    public override FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments)
    {
        return arguments.Length == 0 ? decimal.Zero : ValueConverter2.ToDecimal(arguments[0]);
    }

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        DetailedItemEntry entry = new DetailedItemEntry(GetEngine());
        entry.SetPrototype(prototype);
        entry.WriteDetail(Invoke(FormulaValue.Undefined, arguments));
        entry.SetExtensible(true);
        return entry;
    }
}
