/*
 * Open share margin trade that inherits the margin fields from OpenMarginTradeBase, adds no fields
 * of its own and fixes the instrument type to ShareMargin.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// ShareMarginTrade object within PMS
    /// </summary>
    public class OpenShareMarginTrade : OpenMarginTradeBase
    {
        public override InstrumentType InstrumentType { get { return InstrumentType.ShareMargin; } }

		protected override ValidatorBase GetValidator()
        {
			// Built anew on each call and bound to this trade.
			return new OpenShareMarginTradeValidator(this);
		}
    }
}
