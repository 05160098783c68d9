/*
 * Models an opened share trade on margin. It inherits the leverage or per-contract margin
 * settings, reports itself as ShareMargin, and supplies its own validator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public class OpenShareMarginTrade : OpenMarginTradeBase
    {
        public override InstrumentType InstrumentType => InstrumentType.ShareMargin;

		protected override ValidatorBase GetValidator()
		{
			return new OpenShareMarginTradeValidator(this);
		}
	}
}
