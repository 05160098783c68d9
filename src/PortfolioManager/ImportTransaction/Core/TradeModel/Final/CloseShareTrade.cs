/*
 * Closes a plain share trade: it derives from CloseTradeBase rather than the margin base and
 * validates itself with CloseShareTradeValidator.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using DatabaseModel;
   using Validation.Validator;
   using Validation.Validator.ImportTransaction.Core.TradeModel.Final;

   public sealed class CloseShareTrade : CloseTradeBase
   {
      public override InstrumentType InstrumentType => InstrumentType.Share;

      protected override ValidatorBase GetValidator()
      {
         return new CloseShareTradeValidator(this);
      }
   }
}
