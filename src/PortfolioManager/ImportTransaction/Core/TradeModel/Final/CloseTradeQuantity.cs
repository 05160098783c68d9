/*
 * Links a closing trade to an opening trade together with a quantity. Every property goes through
 * SetProperty, so bindings observe changes to either link or to the amount.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using Util.Binding;

   public class CloseTradeQuantity : SimpleBindableObject
   {
      private OpenTradeBase openTradeBase;
      private CloseTradeBase closeTradeBase;
      private decimal quantity;

      public OpenTradeBase OpenTradeBase
      {
         get => openTradeBase;
         set => SetProperty(ref openTradeBase, value, () => GetPropertyName(() => OpenTradeBase), new { OpenTradeBase });
      }

      /// <summary>
      /// The back-reference CloseTradeBase's ListChangeWatcher assigns through its setter, pointing
      /// at the owning close trade.
      /// </summary>
      public CloseTradeBase CloseTradeBase
      {
         get => closeTradeBase;
         set => SetProperty(ref closeTradeBase, value, () => GetPropertyName(() => CloseTradeBase), new { CloseTradeBase });
      }

      /// <summary>
      /// Decimal keeps fractional quantities exact; the setter does not check the range.
      /// </summary>
      public decimal Quantity
      {
         get => quantity;
         set => SetProperty(ref quantity, value, () => GetPropertyName(() => Quantity), new { Quantity });
      }
   }
}
