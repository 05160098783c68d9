/*
 * Models one forex trade on margin, either still open or closed, on top of the shared margin-trade
 * base. The first constructor is for an open trade and the second adds the close quantity, close
 * record and sell price for a closed one. The forex-specific part is that a price is scaled by the
 * lot size to get a contract face value, and this feeds the base class's market-exposure
 * calculation.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace Views
{
    public sealed class ForexMarginTrade : MarginTradeBase
    {
        /// <summary>
        /// Builds the open-trade form, passing the buy-time selected sell price on to the base.
        /// </summary>
        public ForexMarginTrade(IBusinessModelState businessModelState, OpenForexTradeObject openTradeObject, decimal conversionRate, decimal selectedSellPriceAtBuyTime) : base(businessModelState, openTradeObject, conversionRate, 1, selectedSellPriceAtBuyTime)
        {
            Initialize();
        }

        /// <summary>
        /// Builds the closed-trade form, with the close quantity and close record supplied by the
        /// caller.
        /// </summary>
        public ForexMarginTrade(IBusinessModelState businessModelState, OpenForexTradeObject openTradeObject, decimal conversionRate, CloseTradeQuantityObject closeTradeQuantityObject, CloseForexTradeObject closeTradeObject, decimal selectedSellPriceAtSellTime) : base(businessModelState, openTradeObject, 1, conversionRate, closeTradeQuantityObject, closeTradeObject, selectedSellPriceAtSellTime)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        #region Properties

        /// <summary>
        /// The cast assumes the base holds the OpenForexTradeObject passed to either constructor.
        /// </summary>
        public OpenForexTradeObject OpenForexTradeObject => (OpenForexTradeObject) OpenTradeBaseObject;

        public decimal LotSize => OpenForexTradeObject.LotSize;

        public Money ContractFaceValueAtBuyPrice
        {
            get { return GetContractFaceValue(CostBasisPrice); }
        }

        public Money ContractFaceValueAtSellPrice
        {
            get { return GetContractFaceValue(SelectedSellPrice); }
        }

        #endregion

        private Money GetContractFaceValue(Money sellPrice)
        {
            // Face value is price times lot size: a price of 1.10 with a lot size of 100000 gives
            // 110000.
            return sellPrice*LotSize;
        }

        protected override Money ComputeMarketExposure(Money quantityValue)
        {
            // Exposure scales the face value by the trade quantity: with face value 110000 and a
            // quantity of 2 it is 220000.
            return GetContractFaceValue(quantityValue)*Quantity;
        }
    }
}
