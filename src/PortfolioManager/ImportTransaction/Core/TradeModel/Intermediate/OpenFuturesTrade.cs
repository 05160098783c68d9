using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
	/// <summary>
	/// FuturesTrade object within PMS
	/// </summary>
	public class OpenFuturesTrade : OpenMarginTradeBase
	{
        /// <summary>
        /// Tick value and tick size describe the contract and are stored only on the opening
        /// futures trade.
        /// </summary>
        private decimal _ticVallue;
        private decimal _tickSize;

        /// <summary>
        /// The amount of Currency, which is gained or lost if the Futures Contract changes by one Tick
        /// </summary>
        public decimal TickValue { get { return _ticVallue; } set { SetProperty(ref _ticVallue, value, () => TickValue); } }
		/// <summary>
        /// The size of one tick for the traded Futures Contract
		/// </summary>
        public decimal TickSize { get { return _tickSize; } set { SetProperty(ref _tickSize, value, () => TickSize); } }

        public override InstrumentType InstrumentType { get { return InstrumentType.Futures; } }
		
		protected override ValidatorBase GetValidator()
		{
			return new OpenFuturesTradeValidator(this);
		}

	}

}
