/*
 * Closing share trade that reports the Share instrument type and uses its own close validator;
 * unlike the margin variants, it derives from CloseTradeBase directly.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    public sealed class CloseShareTrade : CloseTradeBase
	{
        public override InstrumentType InstrumentType { get { return InstrumentType.Share; } }
        
		protected override ValidatorBase GetValidator()
		{
			return new CloseShareTradeValidator(this);
		}
	}
}
