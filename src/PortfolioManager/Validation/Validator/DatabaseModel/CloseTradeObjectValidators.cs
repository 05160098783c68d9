using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    // Checks of a closing trade before it is saved, together with the quantities the user sells
    // from each open lot (CloseTradeBaseObjectValidator), collected under the trade's label.

    public sealed class CloseShareTradeObjectValidator : CloseTradeBaseObjectValidator<CloseShareTradeObject, CloseTradeRules<CloseShareTradeObject>>
    {
        public CloseShareTradeObjectValidator(CloseShareTradeObject closeShareTradeObject, UserSellQuantitiesList userSellQuantities)
            : base(Constants.CloseShareTradeType, closeShareTradeObject, userSellQuantities)
        {
        }
    }

    public sealed class CloseShareMarginTradeObjectValidator : CloseTradeBaseObjectValidator<CloseShareMarginTradeObject, CloseTradeRules<CloseShareMarginTradeObject>>
    {
        public CloseShareMarginTradeObjectValidator(CloseShareMarginTradeObject closeShareMarginTradeObject, UserSellQuantitiesList userSellQuantities)
            : base(Constants.CloseShareMarginTradeType, closeShareMarginTradeObject, userSellQuantities)
        {
        }
    }

    public sealed class CloseForexTradeObjectValidator : CloseTradeBaseObjectValidator<CloseForexTradeObject, CloseTradeRules<CloseForexTradeObject>>
    {
        public CloseForexTradeObjectValidator(CloseForexTradeObject closeForexTradeObject, UserSellQuantitiesList userSellQuantities)
            : base(Constants.CloseForexTradeType, closeForexTradeObject, userSellQuantities)
        {
        }
    }

    public sealed class CloseFuturesTradeObjectValidator : CloseTradeBaseObjectValidator<CloseFuturesTradeObject, CloseTradeRules<CloseFuturesTradeObject>>
    {
        public CloseFuturesTradeObjectValidator(CloseFuturesTradeObject closeFuturesTradeObject, UserSellQuantitiesList userSellQuantities)
            : base(Constants.CloseFuturesTradeType, closeFuturesTradeObject, userSellQuantities)
        {
        }
    }
}
