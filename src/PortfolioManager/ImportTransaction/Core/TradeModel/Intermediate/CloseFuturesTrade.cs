/*
 * Marks a closing margin trade as Futures and pairs it with the Futures-specific close validator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
	public sealed class CloseFuturesTrade : CloseMarginTradeBase
	{
        /// <summary>
        /// Get-only and constant, so every instance reports Futures.
        /// </summary>
        public override InstrumentType InstrumentType { get { return InstrumentType.Futures; } }

		protected override ValidatorBase GetValidator()
		{
			return new CloseFuturesTradeValidator(this);
		}
	}
}
