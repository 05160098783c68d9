/*
 * Holds a conversion rate between two currencies as a business model item. The rate is a bindable
 * property whose changes go through SetProperty. The source and target currencies are supplied as
 * delegates, so each constructor decides where they come from.
 */
using System.Linq.Expressions;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel
{
    public class CustomCurrencyConversionRate : BusinessModelItem, ICurrencyConversionRate
    {
        private readonly DeferredValue<Currency> sourceCurrency;
        private decimal conversionRate;
        private readonly DeferredValue<Currency> targetCurrency;

        public CustomCurrencyConversionRate(IBusinessModelState businessModelState, Currency sourceCurrency, decimal conversionRate, Currency targetCurrency) : base(businessModelState) {
            // Assigned through the property rather than the field, so SetProperty runs even during
            // construction.
            ConversionRate = conversionRate;
            this.sourceCurrency = new DeferredValue<Currency>(() => sourceCurrency);
            this.targetCurrency = new DeferredValue<Currency>(() => targetCurrency);
        }

        /// <summary>
        /// Resolves both currency objects through the business model cache before chaining to the
        /// first constructor, which then only wraps the resolved currencies.
        /// </summary>
        public CustomCurrencyConversionRate(IBusinessModelState businessModelState, CurrencyObject sourceCurrencyObject, decimal conversionRate, CurrencyObject targetCurrencyObject)
            : this(businessModelState, businessModelState.BusinessModelCache.GetOrCreateCurrency(sourceCurrencyObject), conversionRate, businessModelState.BusinessModelCache.GetOrCreateCurrency(targetCurrencyObject)) {
        }

        /// <summary>
        /// Copies the rate value once, while the currencies are fetched through delegates over the
        /// given rate object.
        /// </summary>
        public CustomCurrencyConversionRate(IBusinessModelState businessModelState, ICurrencyConversionRate currencyConversionRate) : base(businessModelState) {
            ConversionRate = currencyConversionRate.ConversionRate;
            sourceCurrency = new DeferredValue<Currency>(() => currencyConversionRate.SourceCurrency);
            targetCurrency = new DeferredValue<Currency>(() => currencyConversionRate.TargetCurrency);
        }

        public Currency SourceCurrency => sourceCurrency.Value;

        public decimal ConversionRate {
            get => conversionRate;
            set => this.SetProperty(ref conversionRate, value, () => BindableObject.NameOf(() => ConversionRate), new { ConversionRate });
        }

        public Currency TargetCurrency => targetCurrency.Value;
    }
}
