/*
 * Marks a closing margin trade as a share margin trade and pairs it with the matching close
 * validator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
	public sealed class CloseShareMarginTrade : CloseMarginTradeBase
	{
        public override InstrumentType InstrumentType { get { return InstrumentType.ShareMargin; } }

		protected override ValidatorBase GetValidator()
		{
			// A new validator bound to this instance is created on each call.
			return new CloseShareMarginTradeValidator(this);
		}
	}
}
