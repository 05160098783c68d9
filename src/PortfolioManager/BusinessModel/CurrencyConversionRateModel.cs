using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// A stored currency conversion rate as a business model item; its currencies come from the
    /// business model cache.
    /// </summary>
    public sealed class CurrencyConversionRateModel : BusinessModelItem, ICurrencyConversionRate
    {
        private readonly CurrencyConversionRateObject _currencyConversionRateObject;

        public CurrencyConversionRateModel(IBusinessModelState businessModelState, CurrencyConversionRateObject currencyConversionRateObject)
            : base(businessModelState)
        {
            _currencyConversionRateObject = currencyConversionRateObject;
        }

        public CurrencyConversionRateObject CurrencyConversionRateObject => _currencyConversionRateObject;

        public Currency SourceCurrency => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(_currencyConversionRateObject.SourceCurrencyObject);

        public decimal ConversionRate => _currencyConversionRateObject.ConversionRate;

        public Currency TargetCurrency => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(_currencyConversionRateObject.TargetCurrencyObject);
    }
}
