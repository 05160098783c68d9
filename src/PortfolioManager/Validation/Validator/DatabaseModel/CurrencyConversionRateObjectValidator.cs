using FluentValidation;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    /// <summary>
    /// Checks the conversion rate of an account transaction before it is saved.
    /// </summary>
    public sealed class CurrencyConversionRateObjectValidator : ValidatorBase
    {
        public CurrencyConversionRateObjectValidator(CurrencyConversionRateObject currencyConversionRateObject)
        {
            ValidateAndCollect<CurrencyConversionRateObject, CurrencyConversionRateObjectRules>(Constants.CurrencyConversionRateType, currencyConversionRateObject, new[] { StringResolver.GetString(-997508982) });
        }
    }

    /// <summary>
    /// The rules of the stored rate, as for the import's rate (CurrencyConversionRateValidator).
    /// </summary>
    public sealed class CurrencyConversionRateObjectRules : AbstractValidator<CurrencyConversionRateObject>
    {
        public CurrencyConversionRateObjectRules()
        {
            RuleSet(StringResolver.GetString(-997508982), () =>
            {
                RuleFor(x => x.SourceCurrencyObject).NotNull();
                RuleFor(x => x.ConversionRate).GreaterThan(0);
                RuleFor(x => x.TargetCurrencyObject).NotNull();
            });
        }
    }
}
