/// <summary>A string held as an object; it converts back to its text.</summary>
internal class TextObject : ScriptObject, IPortfolioSource
{
    private FormulaValue primitiveValue;

    public TextObject(FormulaEngine engine)
        : base(engine)
    {
    }

    public FormulaValue GetPrimitiveValue() => primitiveValue;

    public void SetPrimitiveValue(FormulaValue value) => primitiveValue = value;

    DataKind IPortfolioSource.GetAccountSource() => DataKind.String;

    FormulaValue IPortfolioSource.GetPositionSummary() => primitiveValue;

    public override FormulaValue GetDefaultValue(ConversionHint hint) => primitiveValue ?? (FormulaValue)string.Empty;
}

/// <summary>The prototype of string objects, and the trimming the function constructor uses on names.</summary>
internal sealed class TextNormalizer : TextObject
{
    private TextNormalizer(FormulaEngine engine)
        : base(engine)
    {
    }

    public static TextNormalizer CreatePrototype(FormulaEngine engine, ScriptObject constructor)
    {
        TextNormalizer prototype = new TextNormalizer(engine);
        prototype.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        prototype.SetPrimitiveValue(string.Empty);
        prototype.SetExtensible(true);
        return prototype;
    }

    /// <summary>The text without leading and trailing white space.</summary>
    public static string Normalize(string text) => text.Trim();
}
