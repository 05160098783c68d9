using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

using Views;

/// <inheritdoc />
/// <summary>
/// Represents a set of tickers, this data structure initializes the tickers within the database.
/// </summary>
public sealed partial class TickerRepository : DataSourceBase
{
    /// <summary>The lazily loaded ticker collection.</summary>
    private readonly DeferredValue<IObjectRepository<TickerBaseObject>> tickerContainerLazy;

    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="T:TickerRepository" /> class.
    /// </summary>
    /// <param name="dataLayer">The data Layer.</param>
    public TickerRepository(IUnitOfWorkProvider dataLayer, bool subscribeToMessages)
        : base(dataLayer, subscribeToMessages)
    {
        // The collection is built lazily. Nothing is read from the database until GetTickers is
        // first called.
        this.tickerContainerLazy = this.GetTickerContainerLazy(dataLayer);
        // The listener is registered for the ReloadTickers trigger, the same trigger the loaded
        // collection is bound to.
        this.RegisterWeakListener(ReloadRequestType.ReloadTickers);
    }

    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="T:TickerRepository" /> class.
    /// </summary>
    /// <param name="dataLayer">The data Layer.</param>
    /// <param name="marketObject">The market object filter.</param>
    public TickerRepository(IUnitOfWorkProvider dataLayer, bool subscribeToMessages, MarketObject marketObject)
        : base(dataLayer, subscribeToMessages)
    {
        // This repository is limited to one market. Tickers it creates are tied to that market
        // through MarketTickerContext.
        this.tickerContainerLazy = this.GetTickerContainerLazy(dataLayer, marketObject);
        this.RegisterWeakListener(ReloadRequestType.ReloadTickers);
    }

    /// <summary>
    /// Gets the ticker container lazy.
    /// </summary>
    /// <param name="dataLayer">The data Layer.</param>
    /// <param name="marketObject">The market object.</param>
    /// <returns>The deferred ticker collection.</returns>
    private DeferredValue<IObjectRepository<TickerBaseObject>> GetTickerContainerLazy(IUnitOfWorkProvider dataLayer, MarketObject marketObject)
    {
        // The context object holds the market, session and repository so that the deferred loader
        // and the factories can reach them later, when they run.
        var context = new MarketTickerContext();
        context.repository = this;
        context.MarketObject = marketObject;
        context.session = dataLayer;
        return new DeferredValue<IObjectRepository<TickerBaseObject>>(context.LoadTickers);
    }

    /// <summary>
    /// Gets the ticker container lazy for all tickers not marked for deletion.
    /// </summary>
    /// <param name="dataLayer">The data Layer.</param>
    /// <returns>The deferred ticker collection.</returns>
    private DeferredValue<IObjectRepository<TickerBaseObject>> GetTickerContainerLazy(IUnitOfWorkProvider dataLayer)
    {
        // The default repository shows only tickers that are not marked for deletion.
        // MarkSelectedForDeletion therefore hides tickers without removing their rows.
        return this.GetFilteredTickerContainerLazy(dataLayer, ticker => ticker.MarkedForDeletion == false);
    }

    /// <summary>
    /// Gets the ticker container lazy filtered by the given expression.
    /// </summary>
    /// <param name="dataLayer">The data Layer.</param>
    /// <param name="tickerFilter">The ticker filter.</param>
    /// <returns>The deferred ticker collection.</returns>
    private DeferredValue<IObjectRepository<TickerBaseObject>> GetFilteredTickerContainerLazy(IUnitOfWorkProvider dataLayer, Expression<Func<TickerBaseObject, bool>> tickerFilter)
    {
        return new DeferredValue<IObjectRepository<TickerBaseObject>>(() =>
        {
            var tickerModelContainer = dataLayer.GetObjectsByCriteria<TickerBaseObject>(
                uow => new XPQuery<TickerBaseObject>(uow).TransformExpression(tickerFilter));

            // Each concrete ticker type gets a factory, so CreateObject of that type is built in
            // the collection's unit of work.
            tickerModelContainer.AddMapping(typeof(CurrencyPairTickerObject), new ModelObjectFactory<TickerBaseObject>((uow, args) => CreateCurrencyPairTicker(uow)));
            tickerModelContainer.AddMapping(typeof(StockTickerObject), new ModelObjectFactory<TickerBaseObject>((uow, args) => CreateStockTicker(uow)));
            tickerModelContainer.AddMapping(typeof(FuturesTickerObject), new ModelObjectFactory<TickerBaseObject>((uow, args) => CreateFuturesTicker(uow)));

            tickerModelContainer.AddItemDeletedHandler(OnTickerDeleted);

            // This binding ties the collection to ReloadTickers, the same trigger used for the
            // listener registration.
            this.BindRefresh(tickerModelContainer, new[] { ReloadRequestType.ReloadTickers });

            return tickerModelContainer;
        });
    }

    /// <summary>
    /// Publishes a deleted ticker.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments holding the ticker.</param>
    private static void OnTickerDeleted(object sender, ValueEventArgs<TickerBaseObject> e)
    {
        MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, new[] { e.GetValue().Symbol });
    }

    /// <summary>Gets the tickers.</summary>
    /// <returns>The ticker collection.</returns>
    public IObjectRepository<TickerBaseObject> GetTickers()
    {
        return this.tickerContainerLazy.Value;
    }

    /// <summary>The update reference data for current dataset.</summary>
    /// <param name="marketObject">The market object.</param>
    /// <param name="tickerType">The ticker type.</param>
    /// <param name="symbols">The symbols.</param>
    public void AddTickers(MarketObject marketObject, TickerType tickerType, string[] symbols)
    {
        AddTickers(this.GetTickers(), marketObject, tickerType, symbols);
    }

    /// <summary>The update reference data for current dataset.</summary>
    /// <param name="tickers">The ticker collection.</param>
    /// <param name="marketObject">The market object.</param>
    /// <param name="tickerType">The ticker type.</param>
    /// <param name="symbols">The symbols.</param>
    /// <exception cref="InvalidEnumException">Not a valid ticker type.</exception>
    private static void AddTickers(IObjectRepository<TickerBaseObject> tickers,
        MarketObject marketObject,
        TickerType tickerType,
        string[] symbols)
    {
        // Only tickers already loaded into this repository are compared. When the repository is
        // filtered to one market or hides deleted tickers, a symbol that exists elsewhere is still
        // created again.
        var existingSymbols = tickers.DatabaseModelObjectCollection.Select(a => a.Symbol);
        // Except compares symbols as they are, so a different letter case counts as new, and it
        // also drops duplicates inside the input, so each new symbol is created once. The query
        // below is lazy and reads the collection when enumerated.
        var newTickerSymbols = symbols.Except(existingSymbols); 
        // ToList takes a snapshot before the loop. Creating objects adds them to the same
        // collection that existingSymbols reads from, so enumerating the lazy query while items
        // are being added would read a collection that is changing.
        foreach (var symbol in newTickerSymbols.ToList())
        {
            TickerBaseObject tickerBaseObject;
            switch (tickerType)
            {
                case TickerType.CurrencyPair:
                    tickerBaseObject = tickers.CreateObject<CurrencyPairTickerObject>();
                    break;
                case TickerType.Stock:
                    tickerBaseObject = tickers.CreateObject<StockTickerObject>();
                    break;
                case TickerType.Futures:
                    tickerBaseObject = tickers.CreateObject<FuturesTickerObject>();
                    break;
                default:
                    // An unknown ticker type throws before anything is created for that symbol.
                    // Symbols handled earlier in the loop have already been created and stay in
                    // the collection.
                    throw new InvalidEnumException(tickerType, StringResolver.GetString(-997515630));
            }

            // Market and symbol are set after CreateObject, so the factory that runs
            // during creation sees the ticker with neither value set yet.
            tickerBaseObject.MarketObject = marketObject;
            tickerBaseObject.Symbol = symbol;
        }
    }

    /// <summary>Gets the tickers bound to the current session.</summary>
    /// <returns>The session ticker holder.</returns>
    public IModelHolder<TickerBaseObject> GetTickerObjectSet()
    {
        return this.GetUnitOfWorkProvider().GetObjectSet<TickerBaseObject>(this.GetTickers());
    }

    /// <summary>Queries the tickers as a child collection of the given ticker.</summary>
    /// <typeparam name="T">The ticker type.</typeparam>
    /// <param name="ticker">The ticker.</param>
    /// <returns>The ticker collection.</returns>
    public IObjectCollection<TickerBaseObject, T> GetChildTickerCollection<T>(T ticker) where T : TickerBaseObject
    {
        return this.GetUnitOfWorkProvider().GetChildCollection<TickerBaseObject, T>(this.GetTickers(), ticker);
    }

    /// <summary>Queries the tickers as a model collection of the given ticker.</summary>
    /// <typeparam name="T">The ticker type.</typeparam>
    /// <param name="ticker">The ticker.</param>
    /// <returns>The ticker collection.</returns>
    public IModelCollection<TickerBaseObject, T> GetNestedTickerCollection<T>(T ticker) where T : TickerBaseObject
    {
        return this.GetUnitOfWorkProvider().GetNestedCollection<TickerBaseObject, T>(this.GetTickers(), ticker);
    }

    /// <summary>Creates the change log writer for tickers.</summary>
    /// <typeparam name="T">The ticker type.</typeparam>
    /// <param name="userObject">The user object.</param>
    /// <param name="tickerEvents">The ticker events.</param>
    /// <returns>The <see cref="ChangeLogWriter{T}"/>.</returns>
    public static ChangeLogWriter<T> CreateChangeLogWriter<T>(UserObject userObject, IObjectEvents<T> tickerEvents) where T : TickerBaseObject
    {
        return new ChangeLogWriter<T>(userObject, true, StringResolver.GetString(-997515402), tickerEvents);
    }

    /// <summary>
    /// Marks the deletion of selected tickers.
    /// </summary>
    public void MarkSelectedForDeletion()
    {
        foreach (var tickerObject in this.GetTickers().DatabaseModelObjectCollection)
        {
            if (!tickerObject.IsSelected)
            {
                continue;
            }

            // Clearing IsSelected in the same step stops a second call from acting on a ticker
            // that is now hidden. The flag change alone removes nothing from the database.
            tickerObject.MarkedForDeletion = true;
            tickerObject.IsSelected = false;
        }
    }

    /// <summary>
    /// Loads the tickers marked for deletion, deletes them and commits the session.
    /// </summary>
    public static void PurgeMarkedTickers()
    {
        var sessionCommitter = new SessionCommitter(false);
        var tickers = sessionCommitter.GetObjectsByCriteria<TickerBaseObject>(
            uow => new XPQuery<TickerBaseObject>(uow).TransformExpression(ticker => ticker.MarkedForDeletion == true));
        tickers.AddItemDeletedHandler(OnTickerDeleted);
        // The tickers loaded here are the ones marked for deletion. Deleting them fires
        // OnTickerDeleted for each one, so listeners are told about them before the commit.
        tickers.DeleteItems(tickers.DatabaseModelObjectCollection);
        // The commit comes after the delete, so it purges the deleted tickers.
        sessionCommitter.CommitChanges();
    }

    /// <summary>
    /// Queries the tickers with the given symbol in the given market.
    /// </summary>
    /// <typeparam name="T">The ticker type.</typeparam>
    /// <param name="unitOfWork">The unit of work.</param>
    /// <param name="inTransaction">Whether the query runs in the transaction.</param>
    /// <param name="associatedMarketObject">The market key.</param>
    /// <param name="symbol">The symbol.</param>
    /// <returns>The matching tickers.</returns>
    public static IEnumerable<T> QueryMarketTickers<T>(UnitOfWork unitOfWork, bool inTransaction, ModelKey<MarketObject> associatedMarketObject, string symbol) where T : TickerBaseObject
    {
        var tickerBaseObjects = new XPQuery<T>(unitOfWork, inTransaction);
        // Only the parameter is upper-cased and the stored symbol is compared as it is, so stored
        // symbols are expected in upper case. A null symbol throws on ToUpper when the query runs,
        // and the query runs only when it is enumerated.
        return tickerBaseObjects.Where(ticker =>
            ticker.Symbol == symbol.ToUpper() &&
            ticker.MarketObject.Oid == associatedMarketObject.Oid &&
            ticker.MarkedForDeletion == false);
    }

    public static bool TryFindTicker<T>(
        UnitOfWork unitOfWork,
        bool inTransaction,
        ModelKey<MarketObject> associatedMarketObject,
        string symbol,
        out T tickerBaseObject)
        where T : TickerBaseObject
    {
        var tickerBaseObjects = QueryMarketTickers<T>(unitOfWork, inTransaction, associatedMarketObject, symbol);
        // Only the first match is returned when several tickers share the symbol and market. A
        // null result means no match.
        tickerBaseObject = tickerBaseObjects.FirstOrDefault();
        return tickerBaseObject != null;
    }

    public static bool TryFindTickerInMarket<T>(
        bool inTransaction,
        MarketObject marketObject,
        string symbol,
        out T tickerBaseObject)
        where T : TickerBaseObject
    {
        return TryFindTicker<T>(marketObject.UnitOfWork, inTransaction, marketObject.TypeSafeMarketObjectID, symbol, out tickerBaseObject);
    }

    public static bool TryFindTickerBySymbol<T>(
        UnitOfWork unitOfWork,
        bool inTransaction,
        string marketObjectName,
        string symbol,
        out T tickerBaseObject)
        where T : TickerBaseObject
    {
        var tickerBaseObjects = new XPQuery<T>(unitOfWork, inTransaction);
        // Here the market name is compared case-insensitively on both sides, but the symbol is
        // upper-cased on the parameter side only.
        var matchingTickers = tickerBaseObjects.Where(ticker =>
            ticker.Symbol == symbol.ToUpper() &&
            ticker.MarketObject.Name.ToUpper() == marketObjectName.ToUpper() &&
            ticker.MarkedForDeletion == false);

        tickerBaseObject = matchingTickers.FirstOrDefault();
        return tickerBaseObject != null;
    }

    public static bool TryGetTicker(UnitOfWork unitOfWork, bool inTransaction, string marketName, string symbol, out TickerObjectId tickerObjectId)
    {
        TickerBaseObject tickerBaseObject;
        if (!TryFindTickerBySymbol<TickerBaseObject>(unitOfWork, inTransaction, marketName, symbol, out tickerBaseObject))
        {
            tickerObjectId = null;
            return false;
        }

        // This cast depends on a conversion from TickerBaseObject to TickerObjectId.
        tickerObjectId = (TickerObjectId)tickerBaseObject;
        return true;
    }

    /// <summary>
    /// Gets the stock ticker objects with open, non-pending share trades.
    /// </summary>
    /// <param name="unitOfWork">The unit of work.</param>
    /// <param name="inTransaction">Whether the query runs in the transaction.</param>
    /// <returns>The <see cref="IEnumerable{StockTickerObject}"/>.</returns>
    public static IEnumerable<StockTickerObject> GetOpenStockTickers(UnitOfWork unitOfWork, bool inTransaction)
    {
        var stockTickerObjects = new XPQuery<StockTickerObject>(unitOfWork, inTransaction);

        // A stock counts as open only when it has at least one trade that is not pending, is still
        // NotSold, and is a share or share-margin trade. Trades of other kinds do not count.
        return stockTickerObjects.Where(ticker =>
            ticker.MarkedForDeletion == false &&
            ticker.OpenTradeBaseObjects.Any(openTradeBaseObject =>
                openTradeBaseObject.IsPending == false &&
                openTradeBaseObject.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None &&
                (openTradeBaseObject is OpenShareTradeObject || openTradeBaseObject is OpenShareMarginTradeObject)));
    }

    public static IEnumerable<TickerBaseObject> GetWatchListTickers(bool inTransaction, WatchListObject watchListObject)
    {
        var symbolObjects = new XPQuery<SymbolObject>(watchListObject.UnitOfWork, inTransaction);
        var tickerBaseObjects = new XPQuery<TickerBaseObject>(watchListObject.UnitOfWork, inTransaction);

        // The join matches symbols case-insensitively within the same market, so a watch-list
        // entry can match more than one ticker, and deleted tickers are not excluded here.
        var join = tickerBaseObjects.Join(
            symbolObjects,
            ticker => new { Symbol = ticker.Symbol.ToUpper(), ticker.MarketObject },
            symbol => new { Symbol = symbol.TickerSymbol.ToUpper(), symbol.MarketObject },
            (ticker, symbol) => new { ticker, symbol });

        // The watch-list filter is applied after the join. The result is still a query that runs
        // when enumerated.
        var watchListPairs = join.Where(t => t.symbol.WatchListObject == watchListObject);

        return watchListPairs.Select(pair => pair.ticker);
    }

    /// <summary>
    /// Refreshes the tickers when they are loaded and raises the change notification.
    /// </summary>
    public override void OnRelevantChange()
    {
        // HasValue is checked first so that a change notification does not force the deferred
        // collection to load just to refresh it.
        if (this.tickerContainerLazy.HasValue())
        {
            this.GetTickers().Refresh();
        }

        this.RaiseChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Creates a stock ticker object.
    /// </summary>
    /// <param name="unitOfWork">The unit of work.</param>
    /// <returns>The <see cref="StockTickerObject"/>.</returns>
    public static StockTickerObject CreateStockTicker(UnitOfWork unitOfWork)
    {
        return new StockTickerObject(unitOfWork);
    }

    /// <summary>
    /// Creates a currency pair ticker object.
    /// </summary>
    /// <param name="unitOfWork">The unit of work.</param>
    /// <returns>The <see cref="CurrencyPairTickerObject"/>.</returns>
    public static CurrencyPairTickerObject CreateCurrencyPairTicker(UnitOfWork unitOfWork)
    {
        return new CurrencyPairTickerObject(unitOfWork);
    }

    /// <summary>
    /// Creates a futures ticker object.
    /// </summary>
    /// <param name="unitOfWork">The unit of work.</param>
    /// <returns>The <see cref="FuturesTickerObject"/>.</returns>
    public static FuturesTickerObject CreateFuturesTicker(UnitOfWork unitOfWork)
    {
        return new FuturesTickerObject(unitOfWork);
    }

    /// <summary>
    /// Loads the tickers of a single market.
    /// </summary>
    private sealed partial class MarketTickerContext
    {
        public MarketObject MarketObject;

        public IUnitOfWorkProvider session;

        public TickerRepository repository;

        private CriteriaOperator BuildMarketCriteria(UnitOfWork unitOfWork) =>
            new BinaryOperator("MarketObject.Oid", MarketObject.Oid);

        internal IObjectRepository<TickerBaseObject> LoadTickers()
        {
            var tickerModelContainer = this.session.GetObjectsByCriteria<TickerBaseObject>(
                new Func<UnitOfWork, CriteriaOperator>(this.BuildMarketCriteria));

            // The factories set the market when the object is created. AddTickers then sets
            // MarketObject again from its own argument.
            tickerModelContainer.AddMapping(typeof(StockTickerObject), new ModelObjectFactory<TickerBaseObject>(this.CreateStockTickerWithMarket));
            tickerModelContainer.AddMapping(typeof(CurrencyPairTickerObject), new ModelObjectFactory<TickerBaseObject>(this.CreateCurrencyPairTickerWithMarket));
            tickerModelContainer.AddMapping(typeof(FuturesTickerObject), new ModelObjectFactory<TickerBaseObject>(this.CreateFuturesTickerWithMarket));

            tickerModelContainer.AddItemDeletedHandler(OnTickerDeleted);

            this.repository.BindRefresh(tickerModelContainer, new[] { ReloadRequestType.ReloadTickers });

            return tickerModelContainer;
        }

        internal TickerBaseObject CreateStockTickerWithMarket(UnitOfWork unitOfWork, object[] args)
        {
            var tickerObject = CreateStockTicker(unitOfWork);
            // The market is looked up again in the unit of work that creates the ticker, so the
            // ticker refers to that session's copy of the market and not the object captured when
            // the context was built.
            tickerObject.MarketObject = DataSourceBase.GetModelObject<MarketObject>(unitOfWork, this.MarketObject);
            return tickerObject;
        }

        internal TickerBaseObject CreateCurrencyPairTickerWithMarket(UnitOfWork unitOfWork, object[] args)
        {
            var tickerObject = CreateCurrencyPairTicker(unitOfWork);
            tickerObject.MarketObject = DataSourceBase.GetModelObject<MarketObject>(unitOfWork, this.MarketObject);
            return tickerObject;
        }

        internal TickerBaseObject CreateFuturesTickerWithMarket(UnitOfWork unitOfWork, object[] args)
        {
            var tickerObject = CreateFuturesTicker(unitOfWork);
            tickerObject.MarketObject = DataSourceBase.GetModelObject<MarketObject>(unitOfWork, this.MarketObject);
            return tickerObject;
        }
    }
}
