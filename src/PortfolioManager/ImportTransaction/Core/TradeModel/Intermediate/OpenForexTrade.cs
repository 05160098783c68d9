using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
	/// <summary>
	/// Forex Trade object within PMS
	/// </summary>
	public class OpenForexTrade : OpenMarginTradeBase
	{
        /// <summary>
        /// Lot size is stored only on the opening forex trade; CloseForexTrade adds no fields of
        /// its own.
        /// </summary>
        private decimal _lotsize;

        /// <summary>
        /// The lot size of the Forex Trade
        /// </summary>
        public decimal LotSize { get { return _lotsize; } set { SetProperty(ref _lotsize, value, () => LotSize); } }


        /// <summary>
        /// A fixed value per class, so the instrument type can't disagree with the concrete trade
        /// type.
        /// </summary>
        public override InstrumentType InstrumentType { get { return InstrumentType.Forex; } }
		
		protected override ValidatorBase GetValidator()
		{
			return new OpenForexTradeValidator(this);
		}
	}

}
