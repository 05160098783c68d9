/*
 * Closes a share margin position: it inherits margin close behaviour, fixes the instrument type to
 * ShareMargin and validates itself with CloseShareMarginTradeValidator.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using DatabaseModel;
   using Validation.Validator;
   using Validation.Validator.ImportTransaction.Core.TradeModel.Final;

   public sealed class CloseShareMarginTrade : CloseMarginTradeBase
   {
      public override InstrumentType InstrumentType => InstrumentType.ShareMargin;

      protected override ValidatorBase GetValidator()
      {
         return new CloseShareMarginTradeValidator(this);
      }
   }
}
