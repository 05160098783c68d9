/*
 * Models a margin trade in shares, either open or already closed against a closing record, by
 * handing all trade data to the margin trade base class. It adds only two things: a typed view of
 * its opening record and its own rule for market exposure.
 */
namespace Views
{
    public sealed class ShareMarginTrade : PortfolioManager.BusinessModel.MarginTradeBase
    {
        public ShareMarginTrade(PortfolioManager.BusinessModel.IBusinessModelState businessModelState, PortfolioManager.DatabaseModel.OpenShareMarginTradeObject openTradeBaseObject, decimal quantity, decimal price, decimal swap) : base(businessModelState, openTradeBaseObject, quantity, price, swap)
        {
            Initialize();
        }

        public ShareMarginTrade(PortfolioManager.BusinessModel.IBusinessModelState businessModelState, PortfolioManager.DatabaseModel.OpenShareMarginTradeObject openTradeBaseObject, decimal openQuantity, decimal openPrice, PortfolioManager.DatabaseModel.CloseTradeQuantityObject closeTradeQuantityObject, PortfolioManager.DatabaseModel.CloseShareMarginTradeObject closeTradeBaseObject, decimal swap) : base(businessModelState, openTradeBaseObject, openQuantity, openPrice, closeTradeQuantityObject, closeTradeBaseObject, swap)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public PortfolioManager.DatabaseModel.OpenShareMarginTradeObject OpenShareMarginTradeObject
        {
            get
            {
                // The cast relies on both constructors accepting only an
                // OpenShareMarginTradeObject as the opening record they pass to the base class.
                return (PortfolioManager.DatabaseModel.OpenShareMarginTradeObject)this.OpenTradeBaseObject;
            }
        }

        protected override PortfolioManager.BusinessModel.Money ComputeMarketExposure(PortfolioManager.BusinessModel.Money price)
        {
            // Exposure is the given price times the quantity held, so a price of 12.50 on a
            // Quantity of 40 gives 500.
            return price * this.Quantity;
        }
    }
}
