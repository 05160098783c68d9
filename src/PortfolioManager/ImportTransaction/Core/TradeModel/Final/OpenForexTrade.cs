/*
 * Models an opened forex margin trade. It reports itself as Forex, adds a lot size to the
 * inherited margin settings, and hands validation to a validator built around this instance.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public class OpenForexTrade : OpenMarginTradeBase
    {
        private decimal _lotSize;

        public override InstrumentType InstrumentType => InstrumentType.Forex;

        public decimal LotSize
        {
            get
            {
                return _lotSize;
            }
            set
            {
				// The anonymous object is evaluated before SetProperty runs, so it carries the lot
				// size held before this assignment.
				this.SetProperty(ref _lotSize, value, () => this.GetPropertyName(() => LotSize), new { LotSize });
			}
        }		

		protected override ValidatorBase GetValidator()
		{
			return new OpenForexTradeValidator(this);
		}
	}
}
