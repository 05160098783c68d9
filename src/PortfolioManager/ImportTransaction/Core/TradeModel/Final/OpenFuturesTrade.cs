/*
 * Models an opened futures margin trade. It reports itself as Futures and stores a tick value and
 * a tick size beside the inherited margin settings. Validation goes through a validator built for
 * this instance.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public class OpenFuturesTrade : OpenMarginTradeBase
    {
        private decimal _tickValue;
        private decimal _tickSize;

        public override InstrumentType InstrumentType => InstrumentType.Futures;
        
        public decimal TickValue
        {
            get
            {
                return _tickValue;
            }
            set
            {
				// The anonymous object is evaluated before SetProperty is called, so it holds the
				// previous tick value rather than the incoming one; TickSize below works the same
				// way.
				this.SetProperty(ref _tickValue, value, () => this.GetPropertyName(() => TickValue), new { TickValue });
			}
        }

		public decimal TickSize
        {
            get
            {
                return _tickSize;
            }
            set
            {
				this.SetProperty(ref _tickSize, value, () => this.GetPropertyName(() => TickSize), new { TickSize });
			}
        }

		protected override ValidatorBase GetValidator()
		{
			// A new validator bound to this trade is created on every call.
			return new OpenFuturesTradeValidator(this);
		}
	}
}
