using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    /// <summary>
    /// Checks a currency conversion map before it is saved, by the rules of
    /// CurrencyConversionMapValidator.
    /// </summary>
    public sealed class CurrencyConversionMapObjectValidator : ValidatorBase
    {
        public CurrencyConversionMapObjectValidator(CurrencyConversionMapObject currencyConversionMapObject)
        {
            ValidateAndCollect<CurrencyConversionMapObject, CurrencyConversionMapValidator>(Constants.CurrencyConversionMapType, currencyConversionMapObject, new[] { StringResolver.GetString(-997508982) });
        }
    }
}
