/*
 * Values a futures margin trade by turning prices into contract face value from its tick size and
 * tick value. Both constructors hand their arguments to the base class and then call Init, so the
 * base must already have set the open trade object and the buy conversion rate. Market exposure is
 * then face value times quantity.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

namespace Views {
    public sealed class FuturesMarginTrade : PortfolioManager.BusinessModel.MarginTradeBase {
        private PortfolioManager.BusinessModel.Money tickValue;

        public FuturesMarginTrade(PortfolioManager.BusinessModel.IBusinessModelState businessModel, OpenFuturesTradeObject tradeObject, decimal quantity, decimal priceRatio) : base(businessModel, tradeObject, quantity, 1, priceRatio) {
            Init();
        }

        public FuturesMarginTrade(PortfolioManager.BusinessModel.IBusinessModelState businessModel, OpenFuturesTradeObject tradeObject, decimal quantity, CloseTradeQuantityObject closeTradeQuantity, CloseFuturesTradeObject tradeCloseObject, decimal priceRatio) : base(businessModel, tradeObject, 1, quantity, closeTradeQuantity, tradeCloseObject, priceRatio) {
            Init();
        }

        private void Init() {
            // Tick value is priced in the source currency of the buy conversion rate.
            tickValue = new Money(BuyCurrencyConversionRate.SourceCurrency, OpenFuturesTradeObject.TickValue);
        }

        public OpenFuturesTradeObject OpenFuturesTradeObject => (OpenFuturesTradeObject)OpenTradeBaseObject;
        public Money TickValue => tickValue;
        public decimal TickSize => OpenFuturesTradeObject.TickSize;
        public Money ContractFaceValueAtBuyPrice => ComputeContractFaceValue(CostBasisPrice);
        public Money ContractFaceValueAtSellPrice => ComputeContractFaceValue(SelectedSellPrice);
        /// <summary>
        /// A price of 4500 with tick size 0.25 and tick value 12.5 is 18000 ticks, so the face
        /// value is 225000.
        /// </summary>
        private Money ComputeContractFaceValue(Money price) => price / TickSize * TickValue;

        protected override Money ComputeMarketExposure(Money price) => ComputeContractFaceValue(price) * Quantity;
    }
}
