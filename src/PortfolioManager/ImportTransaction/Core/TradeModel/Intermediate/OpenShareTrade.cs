/*
 * Open, unmargined share trade that derives from OpenTradeBase, so it carries no leverage or
 * margin fields, and is sealed against further subclassing.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// ShareTrade object within PMS
    /// </summary>
    public sealed class OpenShareTrade : OpenTradeBase
    {
        public override InstrumentType InstrumentType { get { return InstrumentType.Share; } }

		protected override ValidatorBase GetValidator()
        {
			// Uses the share-specific open validator, bound to this instance.
			return new OpenShareTradeValidator(this);
		}
    }
}
