/*
 * A script object that, as a portfolio source, returns its stored ticker value as the position
 * summary. It also offers static helpers that tell negative zero from positive zero.
 */
using static System.BitConverter;

#pragma warning disable CS1591

internal class TickerSelection : ScriptObject, IPortfolioSource
{
    private FormulaValue ticker;

    /// <summary>
    /// -0.0 == 0.0 is true, so only the bit pattern can tell the two zeros apart.
    /// </summary>
    private static readonly long negativeZeroBits = DoubleToInt64Bits(-0.0);

    public TickerSelection()
    {
    }

    public TickerSelection(FormulaEngine engine)
        : base(engine)
    {
    }

    public override string GetDisplayName()
    {
        return "Users";
    }

    DataKind IPortfolioSource.GetAccountSource()
    {
        return DataKind.Adapters;
    }

    FormulaValue IPortfolioSource.GetPositionSummary()
    {
        return GetTicker();
    }

    public FormulaValue GetTicker()
    {
        return ticker;
    }

    public void SetTicker(FormulaValue value)
    {
        ticker = value;
    }

    public static bool IsNegativeZero(double value)
    {
        // Only zeros reach the bit test: -0.0 gives true, while 0.0, 5.0 and NaN give false.
        return value == 0.0 ? DoubleToInt64Bits(value) == negativeZeroBits : false;
    }

    public static bool IsNotNegativeZero(double value)
    {
        // This is not the negation of IsNegativeZero: 0.0 gives true, but -0.0, 5.0 and NaN all
        // give false.
        return value == 0.0 ? DoubleToInt64Bits(value) != negativeZeroBits : false;
    }
}

#pragma warning restore CS1591
