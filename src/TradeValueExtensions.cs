/// <summary>
/// Display form of the values that formulas compute for trades (custom grid columns, output
/// fields).
/// </summary>
public static class TradeValueExtensions
{
    public static object FormatValue(FormulaValue value)
    {
        return value.ToObject();
    }
}
