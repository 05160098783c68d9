/*
 * Closes a forex position: it inherits margin close behaviour, fixes the instrument type to Forex
 * and validates itself with CloseForexTradeValidator.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using DatabaseModel;
   using Validation.Validator;
   using Validation.Validator.ImportTransaction.Core.TradeModel.Final;

   public sealed class CloseForexTrade : CloseMarginTradeBase
   {
      public override InstrumentType InstrumentType => InstrumentType.Forex;

      protected override ValidatorBase GetValidator()
      {
         return new CloseForexTradeValidator(this);
      }
   }
}
