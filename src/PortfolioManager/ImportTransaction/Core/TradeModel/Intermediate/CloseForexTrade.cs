/*
 * Marks a closing margin trade as Forex and pairs it with the Forex-specific close validator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
	public sealed class CloseForexTrade : CloseMarginTradeBase
	{
        public override InstrumentType InstrumentType { get { return InstrumentType.Forex; } }

		protected override ValidatorBase GetValidator()
		{
			// A fresh validator, bound to this instance, is built on every call.
			return new CloseForexTradeValidator(this);
		}
	}
}
