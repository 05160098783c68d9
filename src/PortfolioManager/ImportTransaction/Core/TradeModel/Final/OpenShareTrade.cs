/*
 * Models an opened plain share trade with no margin fields. The sealed class only fixes its
 * instrument type to Share and picks its validator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public sealed class OpenShareTrade : OpenTradeBase
    {
        public override InstrumentType InstrumentType => InstrumentType.Share;

		protected override ValidatorBase GetValidator()
		{
			return new OpenShareTradeValidator(this);
		}
	}
}
