using FluentValidation;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    // Checks of the objects edited in the share trade, payout and trading hours period windows,
    // collected under the object's label as their siblings do.

    public sealed class OpenShareTradeObjectValidator : ValidatorBase
    {
        public OpenShareTradeObjectValidator(OpenShareTradeObject openShareTradeObject)
        {
            ValidateAndCollect<OpenShareTradeObject, OpenShareTradeObjectRules>(Constants.OpenShareTradeType, openShareTradeObject, new[] { StringResolver.GetString(-997508982) });
        }
    }

    /// <summary>
    /// A share trade has no margin, so none of the margin rules of OpenMarginTradeValidator apply.
    /// </summary>
    public sealed class OpenShareTradeObjectRules : AbstractValidator<OpenShareTradeObject>
    {
    }

    public sealed class PayoutObjectValidator : ValidatorBase
    {
        public PayoutObjectValidator(PayoutObject payoutObject)
        {
            ValidateAndCollect<PayoutObject, PayoutValidator>(Constants.PayoutType, payoutObject, "Management");
        }
    }

    public sealed class MarketTradingHoursPeriodObjectValidator : ValidatorBase
    {
        public MarketTradingHoursPeriodObjectValidator(MarketTradingHoursPeriodObject marketTradingHoursPeriodObject)
        {
            ValidateAndCollect<MarketTradingHoursPeriodObject, MarketTradingHoursPeriodValidator>(Constants.MarketTradingHoursPeriodType, marketTradingHoursPeriodObject, "Default");
        }
    }
}
