namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Closing side of an intermediate trade row.
    /// </summary>
    public abstract class CloseTradeBase : TradeBase
    {
    }
}
