/*
 * Gives the program one place to reach its data services, all built over one IUnitOfWorkProvider.
 * The constructors only store factory delegates in DeferredValue fields, and a service is built
 * when its getter reads the field's Value. Many factories first read _userObject.Value, whose
 * factory calls LoadUserObject to fetch the user by key through a unit of work from the same
 * provider. So asking for any user-bound service also involves loading the user. The two
 * TryGetObject methods look up any model object by key, either through the context's provider or
 * through a unit of work the caller already holds.
 */
using PortfolioManager.DatabaseModel;
using DevExpress.Xpo;

/// <summary>
/// Holds no database state of its own beyond the provider; every service reference lives inside a
/// DeferredValue field.
/// </summary>
public sealed class LazyDataContext
{
    /// <summary>
    /// Uses a new SessionCommitter as the session provider, passing trackModifications to it; pass
    /// an IUnitOfWorkProvider through the other constructor to share a session between contexts.
    /// </summary>
    public LazyDataContext(ModelKey<UserObject> userKey, bool subscribeToMessages, bool trackModifications = false)
        : this(userKey, new SessionCommitter(trackModifications), subscribeToMessages)
    { }

    /// <summary>
    /// Nothing is built here; each DeferredValue only records how to build its service, so
    /// constructing the context costs no database work. Every service shares the same session
    /// provider and the same subscribeToMessages flag.
    /// </summary>
    public LazyDataContext(ModelKey<UserObject> userKey, IUnitOfWorkProvider sessionProvider, bool subscribeToMessages)
    {
        // Every factory below reads this field when it runs, so all services get the same provider
        // instance: the one this constructor received.
        _sessionProvider = sessionProvider;

        // The closure captures userKey, so the key stays available until something first reads
        // UserObject or a user-bound service; no lookup happens here.
        _userObject = new DeferredValue<UserObject>(() => LoadUserObject(userKey));
        // Factories without a user argument, like this one, never touch _userObject, so these
        // services do not depend on the user key matching anything.
        _currencyConversionMapProvider = new DeferredValue<CurrencyConversionMapProvider>(() => new CurrencyConversionMapProvider(_sessionProvider, subscribeToMessages));
        // Factories like this one pass _userObject.Value, and that read is what triggers
        // LoadUserObject. The service receives whatever the lookup produced, with no null check in
        // between.
        _dataFeedManager = new DeferredValue<DataFeedManager2>(() => new DataFeedManager2(_sessionProvider, subscribeToMessages, _userObject.Value));
        _testingDataProvider = new DeferredValue<TestingDataProvider>(() => new TestingDataProvider(_sessionProvider, subscribeToMessages));
        _formulaRepository = new DeferredValue<FormulaRepository>(() => new FormulaRepository(_sessionProvider, subscribeToMessages));
        _alertSource = new DeferredValue<AlertSource>(() => new AlertSource(_sessionProvider, subscribeToMessages, _userObject.Value));
        _alertResultsModel = new DeferredValue<AlertResultsModel>(() => new AlertResultsModel(_sessionProvider, subscribeToMessages, _userObject.Value));
        _accountListModel = new DeferredValue<AccountListModel2>(() => new AccountListModel2(_sessionProvider, subscribeToMessages, _userObject.Value));
        _statusMessageService = new DeferredValue<StatusMessageService>(() => new StatusMessageService(_sessionProvider, subscribeToMessages, _userObject.Value));
        _instrumentFormulaCache = new DeferredValue<InstrumentFormulaCache>(() => new InstrumentFormulaCache(_sessionProvider, subscribeToMessages));
        _tradeGroupRepository = new DeferredValue<TradeGroupRepository>(() => new TradeGroupRepository(_sessionProvider, subscribeToMessages, _userObject.Value));
        _tradeGroupUnionCatalog = new DeferredValue<TradeGroupUnionCatalog>(() => new TradeGroupUnionCatalog(_sessionProvider, subscribeToMessages, _userObject.Value));
        _brokerageFormulaQueries = new DeferredValue<BrokerageFormulaQueries>(() => new BrokerageFormulaQueries(_sessionProvider, subscribeToMessages));
        _currencySource = new DeferredValue<CurrencySource>(() => new CurrencySource(_sessionProvider, subscribeToMessages));
        _marketObjectCache = new DeferredValue<MarketObjectCache>(() => new MarketObjectCache(_sessionProvider, subscribeToMessages, _userObject.Value));
        _watchListCache = new DeferredValue<WatchListCache>(() => new WatchListCache(_sessionProvider, subscribeToMessages));
        _tickerRepository = new DeferredValue<TickerRepository>(() => new TickerRepository(_sessionProvider, subscribeToMessages));
        // Stock, currency-pair and futures tickers each get two collections, one typed to the
        // concrete ticker object and one exposing it as TickerBaseObject. Both members of a pair
        // get the same TickerRepository creator method but are distinct objects built by separate
        // factories. The creator is passed as a static method group, so neither collection needs
        // _tickerRepository to be built first.
        _stockTickerCollection = new DeferredValue<TickerCollection<StockTickerObject, StockTickerObject>>(() => new TickerCollection<StockTickerObject, StockTickerObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateStockTicker));
        _stockTickerBaseCollection = new DeferredValue<TickerCollection<StockTickerObject, TickerBaseObject>>(() => new TickerCollection<StockTickerObject, TickerBaseObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateStockTicker));
        _currencyPairCollection = new DeferredValue<TickerCollection<CurrencyPairTickerObject, CurrencyPairTickerObject>>(() => new TickerCollection<CurrencyPairTickerObject, CurrencyPairTickerObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateCurrencyPairTicker));
        _currencyPairBaseCollection = new DeferredValue<TickerCollection<CurrencyPairTickerObject, TickerBaseObject>>(() => new TickerCollection<CurrencyPairTickerObject, TickerBaseObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateCurrencyPairTicker));
        _futuresCollection = new DeferredValue<TickerCollection<FuturesTickerObject, FuturesTickerObject>>(() => new TickerCollection<FuturesTickerObject, FuturesTickerObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateFuturesTicker));
        _futuresBaseCollection = new DeferredValue<TickerCollection<FuturesTickerObject, TickerBaseObject>>(() => new TickerCollection<FuturesTickerObject, TickerBaseObject>(_sessionProvider, subscribeToMessages, TickerRepository.CreateFuturesTicker));
        _openTradeQueryBuilder = new DeferredValue<OpenTradeQueryBuilder>(() => new OpenTradeQueryBuilder(_sessionProvider, subscribeToMessages, _userObject.Value));
        _closeTradesRepository = new DeferredValue<CloseTradesRepository>(() => new CloseTradesRepository(_sessionProvider, subscribeToMessages, _userObject.Value));
        _dividendQueryFactory = new DeferredValue<DividendQueryFactory>(() => new DividendQueryFactory(_sessionProvider, subscribeToMessages, _userObject.Value));
        _trustDistributionListFactory = new DeferredValue<TrustDistributionListFactory>(() => new TrustDistributionListFactory(_sessionProvider, subscribeToMessages, _userObject.Value));
        _customGridViewController = new DeferredValue<CustomGridViewController>(() => new CustomGridViewController(_sessionProvider, subscribeToMessages, _userObject.Value));
        _tradeExpenseSessions = new DeferredValue<TradeExpenseSessions>(() => new TradeExpenseSessions(_sessionProvider, subscribeToMessages, _userObject.Value));
        _csvDataTemplateProvider = new DeferredValue<CsvDataTemplateProvider>(() => new CsvDataTemplateProvider(_sessionProvider, subscribeToMessages));
        _templateMarketHoursController = new DeferredValue<TemplateMarketHoursController>(() => new TemplateMarketHoursController(_sessionProvider, subscribeToMessages));
    }

    /// <summary>
    /// Returns the provider given to the constructor. LoadUserObject and the instance TryGetObject
    /// go through this method rather than reading the field directly.
    /// </summary>
    public IUnitOfWorkProvider GetSessionProvider() => _sessionProvider;

    /// <summary>
    /// Shared input of every user-bound factory. Inside this class, reading its Value is the only
    /// path that reaches LoadUserObject.
    /// </summary>
    private readonly DeferredValue<UserObject> _userObject;
    private readonly DeferredValue<CurrencyConversionMapProvider> _currencyConversionMapProvider;
    private readonly DeferredValue<DataFeedManager2> _dataFeedManager;
    private readonly DeferredValue<TestingDataProvider> _testingDataProvider;
    private readonly DeferredValue<FormulaRepository> _formulaRepository;
    private readonly DeferredValue<AlertSource> _alertSource;
    private readonly DeferredValue<AlertResultsModel> _alertResultsModel;
    private readonly DeferredValue<AccountListModel2> _accountListModel;
    private readonly DeferredValue<StatusMessageService> _statusMessageService;
    private readonly DeferredValue<InstrumentFormulaCache> _instrumentFormulaCache;
    private readonly DeferredValue<TradeGroupRepository> _tradeGroupRepository;
    private readonly DeferredValue<TradeGroupUnionCatalog> _tradeGroupUnionCatalog;
    private readonly DeferredValue<BrokerageFormulaQueries> _brokerageFormulaQueries;
    private readonly DeferredValue<CurrencySource> _currencySource;
    private readonly DeferredValue<MarketObjectCache> _marketObjectCache;
    private readonly DeferredValue<WatchListCache> _watchListCache;
    private readonly DeferredValue<TickerRepository> _tickerRepository;
    private readonly DeferredValue<TickerCollection<StockTickerObject, StockTickerObject>> _stockTickerCollection;
    private readonly DeferredValue<TickerCollection<StockTickerObject, TickerBaseObject>> _stockTickerBaseCollection;
    private readonly DeferredValue<TickerCollection<CurrencyPairTickerObject, CurrencyPairTickerObject>> _currencyPairCollection;
    private readonly DeferredValue<TickerCollection<CurrencyPairTickerObject, TickerBaseObject>> _currencyPairBaseCollection;
    private readonly DeferredValue<TickerCollection<FuturesTickerObject, FuturesTickerObject>> _futuresCollection;
    private readonly DeferredValue<TickerCollection<FuturesTickerObject, TickerBaseObject>> _futuresBaseCollection;
    private readonly DeferredValue<OpenTradeQueryBuilder> _openTradeQueryBuilder;
    private readonly DeferredValue<CloseTradesRepository> _closeTradesRepository;
    private readonly DeferredValue<DividendQueryFactory> _dividendQueryFactory;
    private readonly DeferredValue<TrustDistributionListFactory> _trustDistributionListFactory;
    private readonly DeferredValue<CustomGridViewController> _customGridViewController;
    private readonly DeferredValue<TradeExpenseSessions> _tradeExpenseSessions;
    private readonly DeferredValue<CsvDataTemplateProvider> _csvDataTemplateProvider;
    private readonly DeferredValue<TemplateMarketHoursController> _templateMarketHoursController;

    /// <summary>
    /// Reads the same DeferredValue that the user-bound factories read, rather than calling
    /// LoadUserObject directly.
    /// </summary>
    public UserObject UserObject => _userObject.Value;

    /// <summary>
    /// Asks the provider for a unit of work on each call, then fetches the user by userKey.Oid.
    /// Nothing is cached here, so two direct calls with the same key make two GetUnitOfWork calls
    /// and two lookups. There is no null check, so a key with no match returns whatever
    /// GetObjectByKey gives for a miss.
    /// </summary>
    public UserObject LoadUserObject(ModelKey<UserObject> userKey)
    {
        UnitOfWork uow = GetSessionProvider().GetUnitOfWork();
        return uow.GetObjectByKey<UserObject>(userKey.Oid);
    }

    /// <summary>
    /// Same lookup as LoadUserObject, but for any ModelObjectBase type, and it reports success as
    /// result != null. On a miss it returns false with result null, so callers must test the return
    /// value before using result.
    /// </summary>
    public bool TryGetObject<T>(ModelKey<T> key, out T result) where T : ModelObjectBase
    {
        UnitOfWork uow = GetSessionProvider().GetUnitOfWork();
        result = uow.GetObjectByKey<T>(key.Oid);
        return result != null;
    }

    /// <summary>
    /// Static variant for code that already holds a UnitOfWork. It needs no context or provider,
    /// and the object comes back loaded in the caller's unit of work rather than one from
    /// GetSessionProvider.
    /// </summary>
    public static bool TryGetObject<T>(UnitOfWork uow, ModelKey<T> key, out T result) where T : ModelObjectBase
    {
        result = uow.GetObjectByKey<T>(key.Oid);
        return result != null;
    }

    /// <summary>
    /// Each getter always returns the same instance once built.
    /// </summary>
    public CurrencyConversionMapProvider GetCurrencyConversionMapProvider() => _currencyConversionMapProvider.Value;

    /// <summary>
    /// Built from the deferred user, so the first call here also runs the user lookup if nothing
    /// has read UserObject yet.
    /// </summary>
    public DataFeedManager2 GetDataFeedManager() => _dataFeedManager.Value;

    public TestingDataProvider GetTestingDataProvider() => _testingDataProvider.Value;

    public FormulaRepository GetFormulaRepository() => _formulaRepository.Value;

    /// <summary>
    /// AlertSource and AlertResultsModel are separate deferred fields, and both are handed the
    /// user, so either one can be the first to trigger the user lookup.
    /// </summary>
    public AlertSource GetAlertSource() => _alertSource.Value;

    public AlertResultsModel GetAlertResultsModel() => _alertResultsModel.Value;

    public AccountListModel2 GetAccountListModel() => _accountListModel.Value;

    public StatusMessageService GetStatusMessageService() => _statusMessageService.Value;

    public InstrumentFormulaCache GetInstrumentFormulaCache() => _instrumentFormulaCache.Value;

    public TradeGroupRepository GetTradeGroupRepository() => _tradeGroupRepository.Value;

    public TradeGroupUnionCatalog GetTradeGroupUnionCatalog() => _tradeGroupUnionCatalog.Value;

    public BrokerageFormulaQueries GetBrokerageFormulaQueries() => _brokerageFormulaQueries.Value;

    /// <summary>
    /// CurrencySource and CurrencyConversionMapProvider are built independently, each from the
    /// provider and the message flag only.
    /// </summary>
    public CurrencySource GetCurrencySource() => _currencySource.Value;

    public MarketObjectCache GetMarketObjectCache() => _marketObjectCache.Value;

    public WatchListCache GetWatchListCache() => _watchListCache.Value;

    /// <summary>
    /// Building TickerRepository is independent of the six ticker collections below, which use only
    /// its static creator methods.
    /// </summary>
    public TickerRepository GetTickerRepository() => _tickerRepository.Value;

    /// <summary>
    /// Returns the concrete-typed stock collection; GetStockTickerBaseCollection returns a
    /// different object built by its own factory.
    /// </summary>
    public TickerCollection<StockTickerObject, StockTickerObject> GetStockTickerCollection() => _stockTickerCollection.Value;

    public TickerCollection<StockTickerObject, TickerBaseObject> GetStockTickerBaseCollection() => _stockTickerBaseCollection.Value;

    /// <summary>
    /// Same pairing as for stocks: the currency-pair collection and its TickerBaseObject
    /// counterpart are separate objects sharing one creator method.
    /// </summary>
    public TickerCollection<CurrencyPairTickerObject, CurrencyPairTickerObject> GetCurrencyPairCollection() => _currencyPairCollection.Value;

    public TickerCollection<CurrencyPairTickerObject, TickerBaseObject> GetCurrencyPairBaseCollection() => _currencyPairBaseCollection.Value;

    /// <summary>
    /// The futures pair follows the same rule, built with CreateFuturesTicker for both type views.
    /// </summary>
    public TickerCollection<FuturesTickerObject, FuturesTickerObject> GetFuturesCollection() => _futuresCollection.Value;

    public TickerCollection<FuturesTickerObject, TickerBaseObject> GetFuturesBaseCollection() => _futuresBaseCollection.Value;

    /// <summary>
    /// The open-trade and close-trade services are separate deferred fields, and both receive the
    /// user, so they depend on the user key resolving.
    /// </summary>
    public OpenTradeQueryBuilder GetOpenTradeQueryBuilder() => _openTradeQueryBuilder.Value;

    public CloseTradesRepository GetCloseTradesRepository() => _closeTradesRepository.Value;

    public DividendQueryFactory GetDividendQueryFactory() => _dividendQueryFactory.Value;

    public TrustDistributionListFactory GetTrustDistributionListFactory() => _trustDistributionListFactory.Value;

    public CustomGridViewController GetCustomGridViewController() => _customGridViewController.Value;

    public TradeExpenseSessions GetTradeExpenseSessions() => _tradeExpenseSessions.Value;

    /// <summary>
    /// Built from the provider and message flag only, with no user argument.
    /// </summary>
    public CsvDataTemplateProvider GetCsvDataTemplateProvider() => _csvDataTemplateProvider.Value;

    public TemplateMarketHoursController GetTemplateMarketHoursController() => _templateMarketHoursController.Value;

    /// <summary>
    /// Readonly and set once in the constructor, and every factory and lookup reads it, so the
    /// context stays bound to a single provider for its whole life.
    /// </summary>
    private readonly IUnitOfWorkProvider _sessionProvider;
}
