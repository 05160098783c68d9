/*
 * Represents one ticker in the business model: it holds the ticker's database object and its
 * description record, and builds its market, currency and trades list only when first read. The
 * constructor stores the database object and description record, then sets up the deferred values
 * and the key. Market and currency come from the shared business model cache, while trades get a
 * fresh list filtered to this ticker. Two tickers are equal only if they have the same runtime
 * type and the same type-safe id.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PortfolioManager.BusinessModel
{
    public abstract class TickerBase : BusinessModelItem, IDescribedRecord, IDescribedTicker
    {
        private IDescribedRecord tickerInfoData;
        private TickerObjectId tickerKey;

        private readonly TickerBaseObject tickerBaseObject;
        private DeferredValue<Market> market;
        private DeferredValue<Currency> currency;
        private DeferredValue<TradesList> trades;

        protected TickerBase(IBusinessModelState businessModelState, TickerBaseObject tickerBaseObject, IDescribedRecord tickerInfoData)
            : base(businessModelState)
        {
            this.tickerBaseObject = tickerBaseObject;
            SetTickerInfoData(tickerInfoData);

            // Must run after tickerBaseObject is assigned, because the TickerKey conversion reads
            // it immediately and the deferred factories read it later.
            InitializeObjectGraph();
        }

        private void InitializeObjectGraph()
        {
            market = new DeferredValue<Market>(CreateMarket);

            // Looked up in the shared cache on first read, so tickers using the same currency
            // object can share one Currency instance.
            currency = new DeferredValue<Currency>(
                () => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(TickerBaseObject.CurrencyObject)
            );

            trades = new DeferredValue<TradesList>(CreateTrades);

            TickerKey = (TickerObjectId)TickerBaseObject;
        }

        protected IDescribedRecord TickerInfoData => tickerInfoData;

        private void SetTickerInfoData(IDescribedRecord value)
        {
            tickerInfoData = value;
        }

        public TickerObjectId TickerKey
        {
            get => tickerKey;
            private set => tickerKey = value;
        }

        public TickerBaseObject TickerBaseObject => tickerBaseObject;

        public Market Market => market.Value;

        public Currency Currency => currency.Value;

        public string Symbol => TickerBaseObject.Symbol;

        public string Description
        {
            get => TickerInfoData.Description;
            // Reads and writes go through the description record via these delegates, so
            // SetProperty can compare the old and new values and raise the Description change.
            set => SetProperty(
                () => TickerInfoData.Description,
                newValue => TickerInfoData.Description = newValue,
                value,
                () => BindableObject.NameOf(() => Description),
                new { Description });
        }

        public TradesList Trades => trades.Value;

        public void Update(IDescribedTicker readOnlyTickerInfoData)
        {
            // Copies the description from the given ticker into this one, which goes through the
            // Description setter above.
            TickerInfoBase.CopyDescriptionFrom(this, readOnlyTickerInfoData);
        }

        public IDescribedRecord CreateTickerInfoDataCopy()
        {
            return TickerInfoData.CreateTickerInfoDataCopy();
        }

        public override bool Equals(object obj)
        {
            // The exact type check means instances of two different subclasses are never equal,
            // even when their ids match.
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            var otherTicker = (TickerBase)obj;
            return TickerBaseObject.TypeSafeTickerBaseObjectID == otherTicker.TickerBaseObject.TypeSafeTickerBaseObjectID;
        }

        public override int GetHashCode()
        {
            return TickerBaseObject.Oid.GetHashCode();
        }

        protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            // HasValue guards keep this from creating a market or trades list only to attach it;
            // one created later is built after the transition.
            if (market.HasValue())
            {
                Market.Attach(newThreadDispatcher, objectsVisited);
            }

            if (trades.HasValue())
            {
                Trades.Attach(newThreadDispatcher, objectsVisited);
            }
        }

        private Market CreateMarket()
        {
            return BusinessModelState.BusinessModelCache.GetOrCreateMarket(BusinessModelState, TickerBaseObject.MarketObject);
        }

        private TradesList CreateTrades()
        {
            // The shared filter list is cloned first, so adding this ticker's filter leaves every
            // other ticker's list unchanged.
            var tradeFilterList = BusinessModelState.TradeFilterList.Clone();
            tradeFilterList.AddFilter(SourceDescriptor.FromTickers(TickerBaseObject.TypeSafeTickerBaseObjectID));
            return new TradesList(BusinessModelState, TickerBaseObject.CurrencyObject, tradeFilterList);
        }
    }
}
