internal sealed partial class FormulaFunction : ArgumentFunction, IExpressionFactory
{
    public FormulaFunction(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    #region Fields
    private FormulaFunctionSet _model;
    #endregion

    #region Methods
    /// <summary>
    /// Create must call SetModel before the second AddProperty, because that property's value is
    /// read back through GetModel. The function's prototype comes from the engine's function set,
    /// and its model set is built with a reference back to this function. It then gets two
    /// properties: one holds the number 1 and the other holds the model.
    /// </summary>
    public static FormulaFunction Create(FormulaEngine engine)
    {
        var function = new FormulaFunction(engine);
        function.SetExtensible(true);
        function.SetPrototype(engine.GetFunctions().GetPrototypeObject());
        function.SetModel(FormulaFunctionSet.Create(engine, function));
        function.AddProperty(StringResolver.GetString(-997473114), 1, false, false, false);
        function.AddProperty(StringResolver.GetString(-997472913), function.GetModel(), false, false, false);
        return function;
    }

    public void Prepare()
    {
    }

    /// <summary>
    /// With no arguments the result is false. Otherwise only the first argument counts, converted
    /// to a boolean.
    /// </summary>
    public override FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments)
    {
        if (arguments.Length == 0)
        {
            return false;
        }

        return ValueConverter2.ToBoolean(ArrayExtensions.GetAt(arguments, 0));
    }

    /// <summary>
    /// Unlike Invoke, this has no empty-argument check. It reads the first argument through GetAt
    /// and wraps the converted boolean with CreateResult.
    /// </summary>
    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        return CreateResult(ValueConverter2.ToBoolean(ArrayExtensions.GetAt(arguments, 0)));
    }

    public FormulaFunctionSet GetModel()
    {
        return _model;
    }

    private void SetModel(FormulaFunctionSet model)
    {
        _model = model;
    }

    /// <summary>
    /// The returned object inherits from the model set and carries the boolean as its state.
    /// </summary>
    public ResultProvider CreateResult(bool value)
    {
        var result = new ResultProvider(GetEngine());
        result.SetPrototype(GetModel());
        result.SetState(value);
        result.SetExtensible(true);
        return result;
    }
    #endregion
}
