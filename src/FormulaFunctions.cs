internal sealed partial class FormulaFunctions : ScriptObject
{
    public FormulaFunctions(FormulaEngine engine)
        : base(engine)
    {
    }

    public override string GetFunctionName()
    {
        return StringResolver.GetString(-997470142);
    }

    /// <summary>
    /// Objects must be made through Create to be extensible and to inherit from the engine's object
    /// prototype; the constructor alone does neither.
    /// </summary>
    public static FormulaFunctions Create(FormulaEngine engine)
    {
        var functions = new FormulaFunctions(engine);
        functions.SetExtensible(true);
        functions.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        return functions;
    }

    /// <summary>
    /// Adds two functions as properties of this object: the first parses the text of its first
    /// argument into a formula value, the second is Evaluate.
    /// </summary>
    public void RegisterFunctions()
    {
        AddProperty(StringResolver.GetString(-997472199), (FormulaValue)new DelegateFormulaFunction(GetEngine(), (thisValue, arguments) =>
        {
            // A new parser is created on every call, so no state is carried between calls.
            var parser = new ValueParser(GetEngine());
            return parser.Parse(ValueConverter2.ToText(ArrayExtensions.GetAt(arguments, 0)));
        }, 2), true, false, true);
        AddProperty(StringResolver.GetString(-997468669), new DelegateFormulaFunction(GetEngine(), Evaluate, 3), true, false, true);
    }

    /// <summary>
    /// Serializes the first argument, using the second as filter and the third as format.
    /// </summary>
    public FormulaValue Evaluate(FormulaValue thisValue, FormulaValue[] arguments)
    {
        FormulaValue value = ArrayExtensions.GetAt(arguments, 0);
        FormulaValue filter = ArrayExtensions.GetAt(arguments, 1);
        FormulaValue format = ArrayExtensions.GetAt(arguments, 2);
        var serializer = new ValueSerializer(GetEngine());
        // When both value and filter are undefined, the result is undefined and the serializer is
        // not used.
        if (value == Defaults2.Undefined && filter == Defaults2.Undefined)
        {
            return Defaults2.Undefined;
        }
        return serializer.Serialize(value, filter, format);
    }
}
