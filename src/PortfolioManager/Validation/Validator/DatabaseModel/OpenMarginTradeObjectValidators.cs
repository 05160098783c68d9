using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    // Checks of an opening margin trade before it is saved: the rules of its type, which include
    // the margin rules of OpenMarginTradeValidator, collected under the trade's label.

    public sealed class OpenForexTradeObjectValidator : ValidatorBase
    {
        public OpenForexTradeObjectValidator(OpenForexTradeObject openForexTradeObject)
        {
            ValidateAndCollect<OpenForexTradeObject, OpenForexTradeValidator3>(Constants.OpenForexTradeType, openForexTradeObject, new[] { StringResolver.GetString(-997508982) });
        }
    }

    public sealed class OpenFuturesTradeObjectValidator : ValidatorBase
    {
        public OpenFuturesTradeObjectValidator(OpenFuturesTradeObject openFuturesTradeObject)
        {
            ValidateAndCollect<OpenFuturesTradeObject, OpenFuturesTradeValidator4>(Constants.OpenFuturesTradeType, openFuturesTradeObject, new[] { StringResolver.GetString(-997508982) });
        }
    }

    public sealed class OpenShareMarginTradeObjectValidator : ValidatorBase
    {
        public OpenShareMarginTradeObjectValidator(OpenShareMarginTradeObject openShareMarginTradeObject)
        {
            ValidateAndCollect<OpenShareMarginTradeObject, OpenShareMarginTradeRules>(Constants.OpenShareMarginTradeType, openShareMarginTradeObject, new[] { StringResolver.GetString(-997508982) });
        }
    }
}
