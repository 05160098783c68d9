/*
 * Represents a currency pair as a ticker. The base class receives an editable copy of the pair
 * info taken from the database object, and the base and term currencies are lookups in the shared
 * business model cache, passed as delegates at construction. Updates and new copies go through
 * that info data, cast back to the currency pair interface.
 */
using PortfolioManager.Util.Binding;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public sealed class CurrencyPairTicker : TickerBase, IEditableCurrencyPairInfo, IDescribedRecord, IDescribedTicker, ICurrencyPairInfo
    {
        private readonly DeferredValue<Currency> baseCurrency;
        private readonly DeferredValue<Currency> termCurrency;

        public CurrencyPairTicker(IBusinessModelState businessModelState, CurrencyPairTickerObject currencyPairTickerObject) :
            base(businessModelState, currencyPairTickerObject, currencyPairTickerObject.CreateCurrencyPairInfoDataCopy()) {
            // Both lambdas read CurrencyPairTickerObject, the cast of the object stored by the
            // base class, not the constructor argument.
            baseCurrency = new DeferredValue<Currency>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(CurrencyPairTickerObject.BaseCurrencyObject));
            termCurrency = new DeferredValue<Currency>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(CurrencyPairTickerObject.TermCurrencyObject));
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if TickerInfoData does not implement
        /// IEditableCurrencyPairInfo.
        /// </summary>
        private IEditableCurrencyPairInfo obtainCurrencyPairInfoData() {
            return (IEditableCurrencyPairInfo) TickerInfoData;
        }

        public CurrencyPairTickerObject CurrencyPairTickerObject => (CurrencyPairTickerObject) TickerBaseObject;

        public Currency BaseCurrency => baseCurrency.Value;

        public Currency TermCurrency => termCurrency.Value;

        public void Update(ICurrencyPairInfo readOnlyCurrencyPairInfoData) {
            CurrencyPairInfoData.UpdateCore(this, readOnlyCurrencyPairInfoData);
        }

        public IEditableCurrencyPairInfo CreateCurrencyPairInfoDataCopy() {
            return this.obtainCurrencyPairInfoData().CreateCurrencyPairInfoDataCopy();
        }
    }
}
