/*
 * Represents one market record in the business model, exposing its fields directly and building
 * its currency, trading-hours template and ticker collection through deferred factories. The
 * currency and template come from the BusinessModelState cache, while the ticker collection is
 * created for this market. Two markets are equal when they have the same runtime type and the same
 * TypeSafeMarketObjectID. When the model moves to another thread, the ticker collection is
 * re-attached only if it has already been produced.
 */
namespace PortfolioManager.BusinessModel
{
    using DatabaseModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;

    public class Market : BusinessModelItem
    {
        private MarketObjectWrapper m_MarketKey;
        private readonly MarketObject m_MarketObject;

        private DeferredValue<Currency> m_Currency;

        private DeferredValue<MarketTradingHoursTemplateModel> m_MarketTradingHoursTemplate;

        private DeferredValue<TickerCollection2> m_Tickers;

        public Market(IBusinessModelState businessModelState, MarketObject marketObject) :
            base(businessModelState)
        {
            m_MarketObject = marketObject;

            InitializeMembers();
        }

        private void InitializeMembers()
        {
            // The key is an explicit conversion of the underlying object to MarketObjectWrapper,
            // set once here.
            MarketKey = (MarketObjectWrapper)MarketObject;

            // Only ordinary (cash) markets carry a currency; FX markets report Currency.Undefined.
            m_Currency = new DeferredValue<Currency>(() =>
            {
                if (MarketObject.MarketType != MarketType.Ordinary) return Currency.Undefined;

                // Goes through the shared BusinessModelCache's GetOrCreate method instead of
                // constructing a Currency directly.
                return BusinessModelState.BusinessModelCache.GetOrCreateCurrency(MarketObject.CurrencyObject);
            });

            m_MarketTradingHoursTemplate = new DeferredValue<MarketTradingHoursTemplateModel>(() =>
            {
                return BusinessModelState.BusinessModelCache.GetOrCreateMarketTradingHoursTemplate(BusinessModelState, MarketObject.MarketTradingHoursTemplateObject);
            });

            // The ticker collection is built from this market's own record, not taken from the
            // cache.
            m_Tickers = new DeferredValue<TickerCollection2>(() => new TickerCollection2(BusinessModelState, MarketObject));
        }

        public MarketObjectWrapper MarketKey
        {
            get { return m_MarketKey; }
            private set { m_MarketKey = value; }
        }

        public MarketObject MarketObject
        {
            get { return m_MarketObject; }
        }

        public MarketType MarketType
        {
            get { return MarketObject.MarketType; }
        }

        public string Name
        {
            get { return MarketObject.Name; }
        }

        public Currency Currency
        {
            get { return m_Currency.Value; }
        }

        public MarketTradingHoursTemplateModel MarketTradingHoursTemplate
        {
            get { return m_MarketTradingHoursTemplate.Value; }
        }

        public TickerCollection2 Tickers
        {
            get { return m_Tickers.Value; }
        }

        public override bool Equals(object obj)
        {
            // GetType is compared exactly, so a subclass instance is never equal to a plain Market
            // with the same ID.
            if (obj != null && GetType() == obj.GetType())
            {
                var market = (Market)obj;

                return MarketObject.TypeSafeMarketObjectID == market.MarketObject.TypeSafeMarketObjectID;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return MarketObject.Oid.GetHashCode();
        }

        protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            // HasValue is checked first, so only a ticker collection that already exists is
            // attached to the new dispatcher.
            if (m_Tickers.HasValue()) Tickers.Attach(newThreadDispatcher, objectsVisited);
        }
    }
}
