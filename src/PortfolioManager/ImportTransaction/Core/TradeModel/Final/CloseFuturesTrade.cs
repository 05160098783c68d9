/*
 * Closes a futures position: it inherits margin close behaviour, fixes the instrument type to
 * Futures and validates itself with CloseFuturesTradeValidator.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using DatabaseModel;
   using Validation.Validator;
   using Validation.Validator.ImportTransaction.Core.TradeModel.Final;

   public sealed class CloseFuturesTrade : CloseMarginTradeBase
   {
      public override InstrumentType InstrumentType => InstrumentType.Futures;

      protected override ValidatorBase GetValidator()
      {
         return new CloseFuturesTradeValidator(this);
      }
   }
}
