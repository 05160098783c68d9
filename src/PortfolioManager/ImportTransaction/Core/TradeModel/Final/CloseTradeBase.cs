/*
 * Base for closing trades; it ties the CloseTradeQuantities list to a watcher whose setter points
 * each CloseTradeQuantity's CloseTradeBase back at this trade.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   public abstract class CloseTradeBase : TradeBase
   {
      private readonly ListChangeWatcher<CloseTradeQuantity, CloseTradeBase> closeTradeQuantities;

      protected CloseTradeBase()
      {
         closeTradeQuantities = new ListChangeWatcher<CloseTradeQuantity, CloseTradeBase>(this, CloseTradeQuantities, (a, b) => a.CloseTradeBase = b);
      }
   }
}
