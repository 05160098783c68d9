namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Opening side of an intermediate trade row; TradeImportMapper gives its final trade the
    /// trade groups and brokerage formula.
    /// </summary>
    public abstract class OpenTradeBase : TradeBase
    {
    }
}
