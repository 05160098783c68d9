/*
 * Keeps one business model object per database record, so the same record always maps to the same
 * in-memory instance. Each entity kind has its own dictionary keyed by the record's typed ID. A
 * GetOrCreate method returns the cached object or builds one from the record and stores it. A
 * TryGet method first resolves a key against the lazy database context and then goes through the
 * same GetOrCreate path. Tickers, and likewise income records, share one dictionary per base kind,
 * so the base and typed entry points see the same instances. Trades are not built here: they enter
 * only through RegisterTrade, which also indexes open trades by ticker.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;

#pragma warning disable 1591

/// <summary>
/// Owns every cache dictionary. Only CreateCaches assigns them, and it runs once from the
/// constructor, so a dictionary handed out by an accessor stays the one in use for the object's
/// lifetime.
/// </summary>
public sealed class BusinessModelCache2
{
    /// <summary>
    /// Read only by the TryGet methods, to turn a key into a database record. The GetOrCreate
    /// methods work from the record they are given and never touch it.
    /// </summary>
    private readonly LazyDataContext _databaseState;

    /// <summary>
    /// Each ModelKey-keyed dictionary is filled by its GetOrCreate method. That method looks up
    /// with the record's typed ID but inserts under the ID read back from the new business model.
    /// The two must match; otherwise later lookups keep missing and the next insert of the same ID
    /// throws on the duplicate.
    /// </summary>
    private Dictionary<ModelKey<AccountObject>, Account> _accounts;
    private Dictionary<ModelKey<TradeGroupObject>, TradeGroup> _tradeGroups;
    private Dictionary<ModelKey<TradeGroupUnionObject>, TradeGroupUnion> _tradeGroupUnions;
    private Dictionary<ModelKey<WatchListObject>, WatchListViewModel> _watchLists;
    private Dictionary<ModelKey<MarketObject>, Market> _markets;
    private Dictionary<ModelKey<MarketTradingHoursTemplateObject>, MarketTradingHoursTemplateModel> _marketTradingHoursTemplates;
    private Dictionary<ModelKey<MarketTradingHoursPeriodObject>, MarketTradingHoursPeriodModel> _marketTradingHoursPeriods;
    /// <summary>
    /// Holds stock, currency pair and futures tickers together under the base ticker ID. An ID
    /// therefore maps to at most one ticker of one subtype, whichever GetOrCreate method created it
    /// first.
    /// </summary>
    private Dictionary<ModelKey<TickerBaseObject>, TickerBase> _tickerBases;
    /// <summary>
    /// Keyed by currency code rather than by a ModelKey. The default string comparer is ordinal and
    /// case-sensitive, so codes that differ only in case become separate entries.
    /// </summary>
    private Dictionary<string, Currency> _currencies;
    private Dictionary<ModelKey<CurrencyConversionRateObject>, CurrencyConversionRateModel> _currencyConversionRates;
    private Dictionary<ModelKey<OutputFieldFormulaObject>, OutputFieldFormula> _outputFieldFormulas;
    private Dictionary<ModelKey<TradeExpenseObject>, TradeExpenseModel> _tradeExpenses;
    private Dictionary<ModelKey<AssignedIncomeQuantityObject>, AssignedIncomeModel> _assignedIncomeQuantities;
    /// <summary>
    /// Like the ticker cache, this dictionary holds dividends and trust distributions together
    /// under the base income ID.
    /// </summary>
    private Dictionary<ModelKey<IncomeBaseObject>, IncomeBaseModel> _incomeBases;
    private Dictionary<ModelKey<PayoutObject>, PayoutModel> _payouts;
    private Dictionary<ModelKey<CustomGridColumnObject>, CustomGridColumn> _customGridColumns;
    private Dictionary<ModelKey<CurrencyConversionMapObject>, CurrencyConverter3> _currencyConversionMaps;
    private Dictionary<ModelKey<TradingNoteObject>, TradingNoteWrapper> _tradingNotes;
    /// <summary>
    /// Both trade dictionaries map to TradeBase and are written only by the two RegisterTrade
    /// overloads. Nothing in this class builds a trade from a record.
    /// </summary>
    private Dictionary<ModelKey<CloseTradeQuantityObject>, TradeBase> _closeTradeQuantities;
    private Dictionary<ModelKey<OpenTradeBaseObject>, TradeBase> _openTradeBases;
    /// <summary>
    /// Per-ticker index of open trades. It is written in the same call that adds to
    /// _openTradeBases, so every entry here also has an entry in that dictionary.
    /// </summary>
    private PropertyDependencyTree<TickerObjectId, TradeBase> _tradesByTicker;

    /// <summary>
    /// All caches start empty. Objects are created lazily through the GetOrCreate and TryGet
    /// methods, or stored through RegisterTrade.
    /// </summary>
    public BusinessModelCache2(LazyDataContext databaseState)
    {
        // Only stored here; the context is not queried until a TryGet method runs.
        _databaseState = databaseState;
        // Must run before anything else touches the caches, so that no accessor or GetOrCreate
        // method ever sees a null dictionary.
        CreateCaches();
    }

    /// <summary>
    /// Returns the dictionary itself through its read-only interface, not a snapshot. Entries added
    /// later by GetOrCreate calls show up in it. Enumerating it while a GetOrCreate call adds an
    /// entry makes the enumerator throw InvalidOperationException.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<AccountObject>, Account> GetAccounts()
    {
        return _accounts;
    }

    /// <summary>
    /// TradeGroups, OutputFieldFormulas, TradeExpenses and TradingNotes are exposed as properties
    /// and the rest as Get methods. Both forms return the same live dictionaries.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<TradeGroupObject>, TradeGroup> TradeGroups
    {
        get { return _tradeGroups; }
    }

    public IReadOnlyDictionary<ModelKey<TradeGroupUnionObject>, TradeGroupUnion> GetTradeGroupUnions()
    {
        return _tradeGroupUnions;
    }

    public IReadOnlyDictionary<ModelKey<WatchListObject>, WatchListViewModel> GetWatchLists()
    {
        return _watchLists;
    }

    public IReadOnlyDictionary<ModelKey<MarketObject>, Market> GetMarkets()
    {
        return _markets;
    }

    public IReadOnlyDictionary<ModelKey<MarketTradingHoursTemplateObject>, MarketTradingHoursTemplateModel> GetMarketTradingHoursTemplates()
    {
        return _marketTradingHoursTemplates;
    }

    public IReadOnlyDictionary<ModelKey<MarketTradingHoursPeriodObject>, MarketTradingHoursPeriodModel> GetMarketTradingHoursPeriods()
    {
        return _marketTradingHoursPeriods;
    }

    /// <summary>
    /// Holds every ticker subtype mixed together; filter by runtime type to get only stocks,
    /// currency pairs or futures.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<TickerBaseObject>, TickerBase> GetTickers()
    {
        return _tickerBases;
    }

    /// <summary>
    /// Keys are currency code strings, so look up with the code, not with a
    /// ModelKey&lt;CurrencyObject&gt;.
    /// </summary>
    public IReadOnlyDictionary<string, Currency> GetCurrencies()
    {
        return _currencies;
    }

    public IReadOnlyDictionary<ModelKey<CurrencyConversionRateObject>, CurrencyConversionRateModel> GetCurrencyConversionRates()
    {
        return _currencyConversionRates;
    }

    public IReadOnlyDictionary<ModelKey<OutputFieldFormulaObject>, OutputFieldFormula> OutputFieldFormulas
    {
        get { return _outputFieldFormulas; }
    }

    public IReadOnlyDictionary<ModelKey<TradeExpenseObject>, TradeExpenseModel> TradeExpenses
    {
        get { return _tradeExpenses; }
    }

    public IReadOnlyDictionary<ModelKey<CustomGridColumnObject>, CustomGridColumn> GetCustomGridColumns()
    {
        return _customGridColumns;
    }

    public IReadOnlyDictionary<ModelKey<AssignedIncomeQuantityObject>, AssignedIncomeModel> GetAssignedIncomeQuantities()
    {
        return _assignedIncomeQuantities;
    }

    /// <summary>
    /// Holds dividends and trust distributions together; the values' runtime type tells them apart.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<IncomeBaseObject>, IncomeBaseModel> GetIncomeBases()
    {
        return _incomeBases;
    }

    public IReadOnlyDictionary<ModelKey<PayoutObject>, PayoutModel> GetPayouts()
    {
        return _payouts;
    }

    public IReadOnlyDictionary<ModelKey<CurrencyConversionMapObject>, CurrencyConverter3> GetCurrencyConversionMaps()
    {
        return _currencyConversionMaps;
    }

    public IReadOnlyDictionary<ModelKey<TradingNoteObject>, TradingNoteWrapper> TradingNotes
    {
        get { return _tradingNotes; }
    }

    /// <summary>
    /// Filled only by the close quantity overload of RegisterTrade.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<CloseTradeQuantityObject>, TradeBase> GetCloseTradeQuantities()
    {
        return _closeTradeQuantities;
    }

    /// <summary>
    /// Filled only by RegisterTrade, never by a GetOrCreate method.
    /// </summary>
    public IReadOnlyDictionary<ModelKey<OpenTradeBaseObject>, TradeBase> GetOpenTrades()
    {
        return _openTradeBases;
    }

    /// <summary>
    /// A view of the per-ticker open trade index that RegisterTrade fills. Close
    /// quantities never appear here.
    /// </summary>
    public IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> GetTickerTrades()
    {
        return _tradesByTicker;
    }

    /// <summary>
    /// Called only from the constructor. Reassigning these fields later would leave callers holding
    /// the old dictionaries, detached from all further additions.
    /// </summary>
    private void CreateCaches()
    {
        _accounts = new Dictionary<ModelKey<AccountObject>, Account>();
        _tradeGroups = new Dictionary<ModelKey<TradeGroupObject>, TradeGroup>();
        _tradeGroupUnions = new Dictionary<ModelKey<TradeGroupUnionObject>, TradeGroupUnion>();
        _watchLists = new Dictionary<ModelKey<WatchListObject>, WatchListViewModel>();
        _markets = new Dictionary<ModelKey<MarketObject>, Market>();
        _marketTradingHoursTemplates = new Dictionary<ModelKey<MarketTradingHoursTemplateObject>, MarketTradingHoursTemplateModel>();
        _marketTradingHoursPeriods = new Dictionary<ModelKey<MarketTradingHoursPeriodObject>, MarketTradingHoursPeriodModel>();
        _tickerBases = new Dictionary<ModelKey<TickerBaseObject>, TickerBase>();
        _currencies = new Dictionary<string, Currency>();
        _currencyConversionRates = new Dictionary<ModelKey<CurrencyConversionRateObject>, CurrencyConversionRateModel>();
        _outputFieldFormulas = new Dictionary<ModelKey<OutputFieldFormulaObject>, OutputFieldFormula>();
        _tradeExpenses = new Dictionary<ModelKey<TradeExpenseObject>, TradeExpenseModel>();
        _assignedIncomeQuantities = new Dictionary<ModelKey<AssignedIncomeQuantityObject>, AssignedIncomeModel>();
        _incomeBases = new Dictionary<ModelKey<IncomeBaseObject>, IncomeBaseModel>();
        _payouts = new Dictionary<ModelKey<PayoutObject>, PayoutModel>();
        _customGridColumns = new Dictionary<ModelKey<CustomGridColumnObject>, CustomGridColumn>();
        _currencyConversionMaps = new Dictionary<ModelKey<CurrencyConversionMapObject>, CurrencyConverter3>();
        _tradingNotes = new Dictionary<ModelKey<TradingNoteObject>, TradingNoteWrapper>();
        _closeTradeQuantities = new Dictionary<ModelKey<CloseTradeQuantityObject>, TradeBase>();
        _openTradeBases = new Dictionary<ModelKey<OpenTradeBaseObject>, TradeBase>();
        _tradesByTicker = new PropertyDependencyTree<TickerObjectId, TradeBase>();
    }

    /// <summary>
    /// The key is resolved against the database context first, and only a found record reaches
    /// GetOrCreateCurrencyConversionMap, so a repeat call returns the cached instance. A key with
    /// no record returns false with a null result and leaves the cache unchanged. Every other
    /// TryGet method in this class follows the same two steps.
    /// </summary>
    public bool TryGetCurrencyConversionMap(IBusinessModelState businessModelState, ModelKey<CurrencyConversionMapObject> key, out CurrencyConverter3 businessModel)
    {
        CurrencyConversionMapObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateCurrencyConversionMap(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Builds the converter only on a cache miss. A later call with a different record object but
    /// the same ID returns the first instance unchanged, so values on the newer record object are
    /// not picked up here.
    /// </summary>
    public CurrencyConverter3 GetOrCreateCurrencyConversionMap(IBusinessModelState businessModelState, CurrencyConversionMapObject databaseModel)
    {
        CurrencyConverter3 result;
        // A hit is answered from the record's own ID alone, with no database access and no
        // construction.
        if (!_currencyConversionMaps.TryGetValue(databaseModel.TypeSafeCurrencyConversionMapObjectID, out result))
        {
            result = new CurrencyConverter3(businessModelState, databaseModel);
            _currencyConversionMaps.Add(result.CurrencyConversionMapObject.TypeSafeCurrencyConversionMapObjectID, result);
        }
        return result;
    }

    public bool TryGetAccount(IBusinessModelState businessModelState, ModelKey<AccountObject> key, out Account businessModel)
    {
        AccountObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateAccount(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Same get-or-create rule as the conversion maps: the first call for an ID constructs and
    /// caches, and later calls return that instance. A null record throws at the ID read, before
    /// anything is cached.
    /// </summary>
    public Account GetOrCreateAccount(IBusinessModelState businessModelState, AccountObject databaseModel)
    {					
        Account result;
        if (!_accounts.TryGetValue(databaseModel.TypeSafeAccountObjectID, out result))
        {
            result = new Account(businessModelState, databaseModel);
            _accounts.Add(result.AccountObject.TypeSafeAccountObjectID, result);
        }
        return result;
    }

    public bool TryGetTradeGroup(IBusinessModelState businessModelState, ModelKey<TradeGroupObject> key, out TradeGroup businessModel)
    {
        TradeGroupObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTradeGroup(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public TradeGroup GetOrCreateTradeGroup(IBusinessModelState businessModelState, TradeGroupObject databaseModel)
    {					
        TradeGroup result;
        if (!_tradeGroups.TryGetValue(databaseModel.TypeSafeTradeGroupObjectID, out result))
        {
            // The constructor runs before the Add. If it throws, nothing is cached and the next
            // call for the same ID tries again. If the constructor re-entered this method for the
            // same ID, the inner call would insert first and this Add would throw on the
            // duplicate.
            result = new TradeGroup(businessModelState, databaseModel);
            _tradeGroups.Add(result.TradeGroupObject.TypeSafeTradeGroupObjectID, result);
        }
        return result;
    }

    public bool TryGetTradeGroupUnion(IBusinessModelState businessModelState, ModelKey<TradeGroupUnionObject> key, out TradeGroupUnion businessModel)
    {
        TradeGroupUnionObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTradeGroupUnion(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public TradeGroupUnion GetOrCreateTradeGroupUnion(IBusinessModelState businessModelState, TradeGroupUnionObject databaseModel)
    {					
        TradeGroupUnion result;
        if (!_tradeGroupUnions.TryGetValue(databaseModel.TypeSafeTradeGroupUnionObjectID, out result))
        {
            // Same pattern as trade groups; the union model is built from the state and record
            // only on a miss.
            result = new TradeGroupUnion(businessModelState, databaseModel);
            _tradeGroupUnions.Add(result.TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID, result);
        }
        return result;
    }

    public bool TryGetWatchList(IBusinessModelState businessModelState, ModelKey<WatchListObject> key, out WatchListViewModel businessModel)
    {
        WatchListObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateWatchList(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public WatchListViewModel GetOrCreateWatchList(IBusinessModelState businessModelState, WatchListObject databaseModel)
    {					
        WatchListViewModel result;
        if (!_watchLists.TryGetValue(databaseModel.TypeSafeWatchListObjectID, out result))
        {
            // The view model is cached like the other models, so every caller asking for one watch
            // list record gets the same view model object.
            result = new WatchListViewModel(businessModelState, databaseModel);
            _watchLists.Add(result.WatchListObject.TypeSafeWatchListObjectID, result);
        }
        return result;
    }

    public bool TryGetMarket(IBusinessModelState businessModelState, ModelKey<MarketObject> key, out Market businessModel)
    {
        MarketObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateMarket(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public Market GetOrCreateMarket(IBusinessModelState businessModelState, MarketObject databaseModel)
    {					
        Market result;
        if (!_markets.TryGetValue(databaseModel.TypeSafeMarketObjectID, out result))
        {
            // Markets follow the same get-or-create rule; the market's ID is read back from
            // result.MarketObject for the insert.
            result = new Market(businessModelState, databaseModel);
            _markets.Add(result.MarketObject.TypeSafeMarketObjectID, result);
        }
        return result;
    }

    public bool TryGetMarketTradingHoursTemplate(IBusinessModelState businessModelState, ModelKey<MarketTradingHoursTemplateObject> key, out MarketTradingHoursTemplateModel businessModel)
    {
        MarketTradingHoursTemplateObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateMarketTradingHoursTemplate(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public MarketTradingHoursTemplateModel GetOrCreateMarketTradingHoursTemplate(IBusinessModelState businessModelState, MarketTradingHoursTemplateObject databaseModel)
    {					
        MarketTradingHoursTemplateModel result;
        if (!_marketTradingHoursTemplates.TryGetValue(databaseModel.TypeSafeMarketTradingHoursTemplateObjectID, out result))
        {
            // Trading hours templates and periods are cached in separate dictionaries, so a
            // template and a period with equal raw IDs never collide.
            result = new MarketTradingHoursTemplateModel(businessModelState, databaseModel);
            _marketTradingHoursTemplates.Add(result.MarketTradingHoursTemplateObject.TypeSafeMarketTradingHoursTemplateObjectID, result);
        }
        return result;
    }

    public bool TryGetMarketTradingHoursPeriod(IBusinessModelState businessModelState, ModelKey<MarketTradingHoursPeriodObject> key, out MarketTradingHoursPeriodModel businessModel)
    {
        MarketTradingHoursPeriodObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateMarketTradingHoursPeriod(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public MarketTradingHoursPeriodModel GetOrCreateMarketTradingHoursPeriod(IBusinessModelState businessModelState, MarketTradingHoursPeriodObject databaseModel)
    {					
        MarketTradingHoursPeriodModel result;
        if (!_marketTradingHoursPeriods.TryGetValue(databaseModel.TypeSafeMarketTradingHoursPeriodObjectID, out result))
        {
            result = new MarketTradingHoursPeriodModel(businessModelState, databaseModel);
            _marketTradingHoursPeriods.Add(result.MarketTradingHoursPeriodObject.TypeSafeMarketTradingHoursPeriodObjectID, result);
        }
        return result;
    }

    public bool TryGetTicker(IBusinessModelState businessModelState, ModelKey<TickerBaseObject> key, out TickerBase businessModel)
    {
        TickerBaseObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTicker(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Base entry point for tickers. On a miss it picks the subtype by runtime type test and builds
    /// through the matching CreateTickerBase overload. For example, a FuturesTickerObject fails the
    /// stock and currency pair tests, becomes a FuturesTicker, and is stored under its base ID. Any
    /// other TickerBaseObject subtype throws before anything is cached, so the dictionary is left
    /// unchanged.
    /// </summary>
    public TickerBase GetOrCreateTicker(IBusinessModelState businessModelState, TickerBaseObject databaseModel)
    {					
        TickerBase result;
        if (!_tickerBases.TryGetValue(databaseModel.TypeSafeTickerBaseObjectID, out result))
        {
            if (databaseModel is StockTickerObject)
            {
                // The cast is needed because the CreateTickerBase overload is chosen at compile
                // time from the argument's static type. A TickerBaseObject variable would match
                // none of the three overloads.
                StockTickerObject stockTickerObject = (StockTickerObject)databaseModel;
                result = CreateTickerBase(businessModelState, stockTickerObject);
            }
            else if (databaseModel is CurrencyPairTickerObject)
            {
                CurrencyPairTickerObject currencyPairTickerObject = (CurrencyPairTickerObject)databaseModel;
                result = CreateTickerBase(businessModelState, currencyPairTickerObject);
            }
            else if (databaseModel is FuturesTickerObject)
            {
                FuturesTickerObject futuresTickerObject = (FuturesTickerObject)databaseModel;
                result = CreateTickerBase(businessModelState, futuresTickerObject);
            }
            else { throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997522105), databaseModel.GetType())); }
            // One Add serves all three branches. result cannot be null here, because the only
            // remaining path throws.
            _tickerBases.Add(result.TickerBaseObject.TypeSafeTickerBaseObjectID, result);
        }
        return result;
    }

    public bool TryGetStockTicker(IBusinessModelState businessModelState, ModelKey<StockTickerObject> key, out StockTicker businessModel)
    {
        StockTickerObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateStockTicker(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Shares _tickerBases with the other ticker methods, so a cached entry may have been built by
    /// any of them. The final cast throws InvalidCastException when the ID is cached as another
    /// subtype. For example, if ID 7 was cached as a CurrencyPairTicker, a call here for base ID 7
    /// hits the cache and then fails at the cast.
    /// </summary>
    public StockTicker GetOrCreateStockTicker(IBusinessModelState businessModelState, StockTickerObject databaseModel)
    {					
        TickerBase result;
        if (!_tickerBases.TryGetValue(databaseModel.TypeSafeTickerBaseObjectID, out result))
        {
            result = CreateTickerBase(businessModelState, databaseModel);
            _tickerBases.Add(result.TickerBaseObject.TypeSafeTickerBaseObjectID, result);
        }
        return (StockTicker)result;
    }

    public bool TryGetCurrencyPairTicker(IBusinessModelState businessModelState, ModelKey<CurrencyPairTickerObject> key, out CurrencyPairTicker businessModel)
    {
        CurrencyPairTickerObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateCurrencyPairTicker(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Same shared-cache rule as GetOrCreateStockTicker: the lookup may return a ticker built by
    /// the base method, and the cast to CurrencyPairTicker decides whether that succeeds.
    /// </summary>
    public CurrencyPairTicker GetOrCreateCurrencyPairTicker(IBusinessModelState businessModelState, CurrencyPairTickerObject databaseModel)
    {					
        TickerBase result;
        if (!_tickerBases.TryGetValue(databaseModel.TypeSafeTickerBaseObjectID, out result))
        {
            result = CreateTickerBase(businessModelState, databaseModel);
            _tickerBases.Add(result.TickerBaseObject.TypeSafeTickerBaseObjectID, result);
        }
        return (CurrencyPairTicker)result;
    }

    public bool TryGetFuturesTicker(IBusinessModelState businessModelState, ModelKey<FuturesTickerObject> key, out FuturesTicker businessModel)
    {
        FuturesTickerObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateFuturesTicker(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Same shared-cache rule again; the closing cast requires the cached entry for this ID to be a
    /// FuturesTicker.
    /// </summary>
    public FuturesTicker GetOrCreateFuturesTicker(IBusinessModelState businessModelState, FuturesTickerObject databaseModel)
    {					
        TickerBase result;
        if (!_tickerBases.TryGetValue(databaseModel.TypeSafeTickerBaseObjectID, out result))
        {
            result = CreateTickerBase(businessModelState, databaseModel);
            _tickerBases.Add(result.TickerBaseObject.TypeSafeTickerBaseObjectID, result);
        }
        return (FuturesTicker)result;
    }

    /// <summary>
    /// Overload set behind every ticker path. Each returns the concrete subtype, so a freshly built
    /// result always passes the cast in the matching typed GetOrCreate method.
    /// </summary>
    private static StockTicker CreateTickerBase(IBusinessModelState businessModelState, StockTickerObject databaseModel)
    {
        return new StockTicker(businessModelState, databaseModel);
    }

    private static CurrencyPairTicker CreateTickerBase(IBusinessModelState businessModelState, CurrencyPairTickerObject databaseModel)
    {
        return new CurrencyPairTicker(businessModelState, databaseModel);
    }

    private static FuturesTicker CreateTickerBase(IBusinessModelState businessModelState, FuturesTickerObject databaseModel)
    {
        return new FuturesTicker(businessModelState, databaseModel);
    }

    public bool TryGetCurrencyConversionRate(IBusinessModelState businessModelState, ModelKey<CurrencyConversionRateObject> key, out CurrencyConversionRateModel businessModel)
    {
        CurrencyConversionRateObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateCurrencyConversionRate(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Conversion rates are cached per record ID, so two rate records for the same currency pair
    /// stay as two separate models.
    /// </summary>
    public CurrencyConversionRateModel GetOrCreateCurrencyConversionRate(IBusinessModelState businessModelState, CurrencyConversionRateObject databaseModel)
    {					
        CurrencyConversionRateModel result;
        if (!_currencyConversionRates.TryGetValue(databaseModel.TypeSafeCurrencyConversionRateObjectID, out result))
        {
            result = new CurrencyConversionRateModel(businessModelState, databaseModel);
            _currencyConversionRates.Add(result.CurrencyConversionRateObject.TypeSafeCurrencyConversionRateObjectID, result);
        }
        return result;
    }

    public bool TryGetOutputFieldFormula(IBusinessModelState businessModelState, ModelKey<OutputFieldFormulaObject> key, out OutputFieldFormula businessModel)
    {
        OutputFieldFormulaObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateOutputFieldFormula(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Formula models are built once per record ID and then returned as-is.
    /// </summary>
    public OutputFieldFormula GetOrCreateOutputFieldFormula(IBusinessModelState businessModelState, OutputFieldFormulaObject databaseModel)
    {					
        OutputFieldFormula result;
        if (!_outputFieldFormulas.TryGetValue(databaseModel.TypeSafeOutputFieldFormulaObjectID, out result))
        {
            result = new OutputFieldFormula(businessModelState, databaseModel);
            _outputFieldFormulas.Add(result.OutputFieldFormulaObject.TypeSafeOutputFieldFormulaObjectID, result);
        }
        return result;
    }

    public bool TryGetTradeExpense(IBusinessModelState businessModelState, ModelKey<TradeExpenseObject> key, out TradeExpenseModel businessModel)
    {
        TradeExpenseObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTradeExpense(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Expense models follow the same rule; OutputFieldFormulas and TradeExpenses are exposed as
    /// properties over these dictionaries.
    /// </summary>
    public TradeExpenseModel GetOrCreateTradeExpense(IBusinessModelState businessModelState, TradeExpenseObject databaseModel)
    {					
        TradeExpenseModel result;
        if (!_tradeExpenses.TryGetValue(databaseModel.TypeSafeTradeExpenseObjectID, out result))
        {
            result = new TradeExpenseModel(businessModelState, databaseModel);
            _tradeExpenses.Add(result.TradeExpenseObject.TypeSafeTradeExpenseObjectID, result);
        }
        return result;
    }

    /// <summary>
    /// Unlike the other TryGet methods, this takes no businessModelState, because a Currency is
    /// built from the record alone.
    /// </summary>
    public bool TryGetCurrency(ModelKey<CurrencyObject> key, out Currency businessModel)
    {
        CurrencyObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateCurrency(databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Keyed by Code, not by a record ID. Two currency records with the same code share one
    /// Currency, and the second record's other values are ignored.
    /// </summary>
    public Currency GetOrCreateCurrency(CurrencyObject databaseModel)
    {					
        Currency result;
        if (!_currencies.TryGetValue(databaseModel.Code, out result))
        {
            result = new Currency(databaseModel);
            // Inserts under result.Code, which must equal databaseModel.Code. If it differed, the
            // lookup above would keep missing and the second call would throw on the duplicate
            // key.
            _currencies.Add(result.Code, result);
        }
        return result;
    }

    public bool TryGetAssignedIncomeQuantity(IBusinessModelState businessModelState, ModelKey<AssignedIncomeQuantityObject> key, out AssignedIncomeModel businessModel)
    {
        AssignedIncomeQuantityObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateAssignedIncomeQuantity(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public AssignedIncomeModel GetOrCreateAssignedIncomeQuantity(IBusinessModelState businessModelState, AssignedIncomeQuantityObject databaseModel)
    {					
        AssignedIncomeModel result;
        if (!_assignedIncomeQuantities.TryGetValue(databaseModel.TypeSafeAssignedIncomeQuantityObjectID, out result))
        {
            // Assigned income quantities are cached apart from the income bases they relate to;
            // building one does not add anything to _incomeBases here.
            result = new AssignedIncomeModel(businessModelState, databaseModel);
            _assignedIncomeQuantities.Add(result.AssignedIncomeQuantityObject.TypeSafeAssignedIncomeQuantityObjectID, result);
        }
        return result;
    }

    /// <summary>
    /// Dispatches like GetOrCreateTicker. Only DividendObject and TrustDistributionObject are
    /// handled; any other IncomeBaseObject subtype throws and leaves the cache unchanged.
    /// </summary>
    public IncomeBaseModel GetOrCreateIncomeBase(IBusinessModelState businessModelState, IncomeBaseObject databaseModel)
    {					
        IncomeBaseModel result;
        if (!_incomeBases.TryGetValue(databaseModel.TypeSafeIncomeBaseObjectID, out result))
        {
            if (databaseModel is DividendObject)
            {
                DividendObject dividendObject = (DividendObject)databaseModel;
                // The cast selects the Dividend overload of CreateIncomeBase at compile time, as
                // with the ticker factories.
                result = CreateIncomeBase(businessModelState, dividendObject);
            }
            else if (databaseModel is TrustDistributionObject)
            {
                TrustDistributionObject trustDistributionObject = (TrustDistributionObject)databaseModel;
                result = CreateIncomeBase(businessModelState, trustDistributionObject);
            }
            else { throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997522132), databaseModel.GetType())); }
            _incomeBases.Add(result.IncomeBaseObject.TypeSafeIncomeBaseObjectID, result);
        }
        return result;
    }

    public bool TryGetDividend(IBusinessModelState businessModelState, ModelKey<DividendObject> key, out Dividend businessModel)
    {
        DividendObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateDividend(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Shares _incomeBases with the other income methods. The final cast throws
    /// InvalidCastException if this ID is already cached as a TrustDistribution.
    /// </summary>
    public Dividend GetOrCreateDividend(IBusinessModelState businessModelState, DividendObject databaseModel)
    {					
        IncomeBaseModel result;
        if (!_incomeBases.TryGetValue(databaseModel.TypeSafeIncomeBaseObjectID, out result))
        {
            result = CreateIncomeBase(businessModelState, databaseModel);
            _incomeBases.Add(result.IncomeBaseObject.TypeSafeIncomeBaseObjectID, result);
        }
        return (Dividend)result;
    }

    public bool TryGetTrustDistribution(IBusinessModelState businessModelState, ModelKey<TrustDistributionObject> key, out TrustDistribution businessModel)
    {
        TrustDistributionObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTrustDistribution(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    /// <summary>
    /// Mirror of GetOrCreateDividend; the cast fails if the ID is cached as a Dividend.
    /// </summary>
    public TrustDistribution GetOrCreateTrustDistribution(IBusinessModelState businessModelState, TrustDistributionObject databaseModel)
    {					
        IncomeBaseModel result;
        if (!_incomeBases.TryGetValue(databaseModel.TypeSafeIncomeBaseObjectID, out result))
        {
            result = CreateIncomeBase(businessModelState, databaseModel);
            _incomeBases.Add(result.IncomeBaseObject.TypeSafeIncomeBaseObjectID, result);
        }
        return (TrustDistribution)result;
    }

    /// <summary>
    /// Unlike the static ticker factories these are instance methods, though neither one reads any
    /// field.
    /// </summary>
    private Dividend CreateIncomeBase(IBusinessModelState businessModelState, DividendObject databaseModel)
    {
        return new Dividend(businessModelState, databaseModel);
    }

    private TrustDistribution CreateIncomeBase(IBusinessModelState businessModelState, TrustDistributionObject databaseModel)
    {
        return new TrustDistribution(businessModelState, databaseModel);
    }

    public bool TryGetPayout(IBusinessModelState businessModelState, ModelKey<PayoutObject> key, out PayoutModel businessModel)
    {
        PayoutObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreatePayout(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public PayoutModel GetOrCreatePayout(IBusinessModelState businessModelState, PayoutObject databaseModel)
    {					
        PayoutModel result;
        if (!_payouts.TryGetValue(databaseModel.TypeSafePayoutObjectID, out result))
        {
            // Payouts use the same per-ID get-or-create rule and their own dictionary.
            result = new PayoutModel(businessModelState, databaseModel);
            _payouts.Add(result.PayoutObject.TypeSafePayoutObjectID, result);
        }
        return result;
    }

    /// <summary>
    /// Takes the record directly; callers must already hold the CustomGridColumnObject, because the
    /// key-based lookups in this class do not cover grid columns.
    /// </summary>
    public CustomGridColumn GetOrCreateCustomGridColumn(IBusinessModelState businessModelState, CustomGridColumnObject databaseModel)
    {					
        CustomGridColumn result;
        if (!_customGridColumns.TryGetValue(databaseModel.TypeSafeCustomGridColumnObjectID, out result))
        {
            result = new CustomGridColumn(businessModelState, databaseModel);
            _customGridColumns.Add(result.CustomGridColumnObject.TypeSafeCustomGridColumnObjectID, result);
        }
        return result;
    }

    public bool TryGetTradingNote(IBusinessModelState businessModelState, ModelKey<TradingNoteObject> key, out TradingNoteWrapper businessModel)
    {
        TradingNoteObject databaseModel;
        if (_databaseState.TryGetObject(key, out databaseModel))
        {
            businessModel = GetOrCreateTradingNote(businessModelState, databaseModel);
            return true;
        }
        businessModel = null;
        return false;
    }

    public TradingNoteWrapper GetOrCreateTradingNote(IBusinessModelState businessModelState, TradingNoteObject databaseModel)
    {					
        TradingNoteWrapper result;
        if (!_tradingNotes.TryGetValue(databaseModel.TypeSafeTradingNoteObjectID, out result))
        {
            // The wrapper is cached per note ID, so edits made through one reference are seen by
            // every caller that asks for the same note.
            result = new TradingNoteWrapper(businessModelState, databaseModel);
            _tradingNotes.Add(result.TradingNoteObject.TypeSafeTradingNoteObjectID, result);
        }
        return result;
    }

    /// <summary>
    /// Stores an already built trade under its key and indexes it under value.Ticker.TickerKey. The
    /// dictionary Add runs first and throws on a duplicate key, so a repeated registration fails
    /// before the ticker index is touched. A trade whose Ticker is null throws only after the first
    /// Add, leaving it in _openTradeBases but not in the index.
    /// </summary>
    public void RegisterTrade(ModelKey<OpenTradeBaseObject> key, TradeBase value)
    {					
        _openTradeBases.Add(key, value);
        _tradesByTicker.Add(value.Ticker.TickerKey, value);
    }

    /// <summary>
    /// Close quantities go only into their own dictionary and are not indexed by ticker. A
    /// duplicate key throws on the Add and leaves the stored trade unchanged.
    /// </summary>
    public void RegisterTrade(ModelKey<CloseTradeQuantityObject> key, TradeBase value)
    {					
        _closeTradeQuantities.Add(key, value);
    }
}
