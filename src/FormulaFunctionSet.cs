internal sealed partial class FormulaFunctionSet : ResultProvider
{
    public FormulaFunctionSet(FormulaEngine engine)
        : base(engine)
    {
    }

    /// <summary>
    /// Builds a set whose prototype is the engine's object prototype, with state false and
    /// extensible, and stores the given function under a resolved property name; RegisterFunctions
    /// is a separate call and is not made here.
    /// </summary>
    public static FormulaFunctionSet Create(FormulaEngine engine, FormulaFunction function)
    {
        var functionSet = new FormulaFunctionSet(engine);

        functionSet.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        functionSet.SetState(false);
        functionSet.SetExtensible(true);
        functionSet.AddProperty(StringResolver.GetString(-997473005), function, true, false, true);

        return functionSet;
    }

    public void RegisterFunctions()
    {
        AddProperty(StringResolver.GetString(-997472990), new DelegateFormulaFunction(GetEngine(), ToText), true, false, true);
        AddProperty(StringResolver.GetString(-997472158), new DelegateFormulaFunction(GetEngine(), ValueOf), true, false, true);
    }

    private FormulaValue ValueOf(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // A boolean receiver is returned as is; otherwise it must cast to ResultProvider and its
        // state is returned, and the fallback passed to TryCast throws a type error.
        if (thisValue.IsBoolean())
        {
            return thisValue;
        }

        return thisValue.TryCast<ResultProvider>(value =>
        {
            throw new ValidationFailedException(GetEngine().CreateTypeError());
        }).GetState();
    }

    private FormulaValue ToText(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // The text is one of two resolved strings chosen by the boolean from ValueOf, so a
        // receiver that is neither boolean nor ResultProvider throws here too.
        string text = ValueOf(thisValue, ArrayExtensions.Empty).AsBoolean()
            ? StringResolver.GetString(-997472180)
            : StringResolver.GetString(-997472176);

        return text;
    }
}
