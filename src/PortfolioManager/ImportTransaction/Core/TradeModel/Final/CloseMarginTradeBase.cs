namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Closing side of a margined trade (forex, futures, margin shares); margin settings belong to
    /// the opening trade only.
    /// </summary>
    public abstract class CloseMarginTradeBase : CloseTradeBase
    {
    }
}
