/*
 * Builds the lazily loaded open-trade collections for one user: a repository of all open trades
 * across share, margin, futures and forex trade types, a pending view over it, and separate share,
 * margin and forex binding lists. One constructor covers the user's whole portfolio; the other
 * narrows every loader to a given income. Each loader is a DeferredValue wrapping a method of a
 * small context object, so no query runs until the matching Get method first reads its Value.
 * Static helpers move trades to another ticker or apply a stock split in a unit of work of their
 * own, and build change log writers for open trades.
 */
using PropertyChangedLinker = PortfolioManager.Util.PropertyChangedLinker;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Util;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    /// <summary>
    /// Holds the model object returned by GetModelObject, not the caller's instance; every loader
    /// and factory is built from this value.
    /// </summary>
    private UserObject user;
    private PortfolioManager.Util.PropertyChangedLinker.PropertyChangedLinks propertyChangedLinks;

    /// <summary>
    /// Shared source for GetAllOpenTrades, the pending view and the object-set and collection
    /// helpers, so the first of those calls performs the load for all of them.
    /// </summary>
    private DeferredValue<IObjectRepository<OpenTradeBaseObject>> AllOpenTrades;
    private DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> ShareTrades;
    private DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> MarginTrades;
    private DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> ForexTrades;

    /// <summary>
    /// Initialization order matters: InitializeUser must run first because the later steps read
    /// this.user.
    /// </summary>
    public OpenTradeQueryBuilder(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject user)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        InitializeUser(user);
        // Passes the field rather than the parameter so the loaders use the converted model
        // object.
        InitializeOpenTrades(unitOfWorkProvider, this.user);
        InitializeTradeLists(unitOfWorkProvider, this.user);
        // Registered last, once all four loaders are assigned.
        RegisterWeakListener(Views.ReloadRequestType.ReloadOpenTrades);
    }

    /// <summary>
    /// Same sequence as the portfolio constructor, but every loader is filtered by the given
    /// income.
    /// </summary>
    public OpenTradeQueryBuilder(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject user, IncomeBaseObject income)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        InitializeUser(user);
        InitializeOpenTrades(unitOfWorkProvider, this.user, income);
        InitializeTradeLists(unitOfWorkProvider, this.user, income);
        RegisterWeakListener(Views.ReloadRequestType.ReloadOpenTrades);
    }

    private void InitializeUser(UserObject user)
    {
        // Converts the caller's user into this data source's model object; the rest of the class
        // works only with this copy.
        this.user = GetModelObject(user);

        propertyChangedLinks = new PortfolioManager.Util.PropertyChangedLinker.PropertyChangedLinks(OidSelectorCache.Instance.RejectUnsupported);
    }

    private void InitializeOpenTrades(IUnitOfWorkProvider unitOfWorkProvider, UserObject user)
    {
        // BuildCriteria is passed on as a method group, so criteria are built from the loading
        // UnitOfWork when the load runs, not here.
        var criteriaContext = new ShareTradesCriteriaContext { User = user };

        // Each pair maps a concrete trade type to the factory that creates new trades of that
        // type; the portfolio loader registers four types.
        AllOpenTrades = CreateOpenTradesLoader(unitOfWorkProvider,
                                               criteriaContext.BuildCriteria,
                                               new Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>(typeof(OpenShareTradeObject), CreateShareTradesSource(user)),
                                               new Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>(typeof(OpenShareMarginTradeObject), CreateShareMarginTradesSource(user)),
                                               new Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>(typeof(OpenFuturesTradeObject), CreateFuturesTradesSource(user)),
                                               new Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>(typeof(OpenForexTradeObject), CreateForexTradesSource(user)));
    }

    private void InitializeOpenTrades(IUnitOfWorkProvider unitOfWorkProvider, UserObject user, IncomeBaseObject income)
    {
        var criteriaFactory = new IncomeCriteriaFactory { User = user, IncomeBase = income };

        // Only OpenShareTradeObject is registered for the income case, and its new trades come
        // from the income reinvestment factory.
        AllOpenTrades = CreateOpenTradesLoader(unitOfWorkProvider,
                                               criteriaFactory.BuildCriteria,
                                               new Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>(typeof(OpenShareTradeObject), CreateIncomeTradesSource(user, income)));
    }

    /// <summary>
    /// Nothing is queried here; the context's GetTrades runs on the first read of
    /// AllOpenTrades.Value and later reads reuse that result.
    /// </summary>
    private DeferredValue<IObjectRepository<OpenTradeBaseObject>> CreateOpenTradesLoader(IUnitOfWorkProvider unitOfWorkProvider,
        Func<UnitOfWork, CriteriaOperator> loadingCriteria,
        params Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>[] getTradeDelegates)
    {
        // The context carries everything GetTrades needs at load time; the deferred delegate keeps
        // it alive.
        var context = new AllOpenTradesContext
        {
            Owner = this,
            DataStore = unitOfWorkProvider,
            CriteriaFactory = loadingCriteria,
            TypeHandlers = getTradeDelegates
        };

        return new DeferredValue<IObjectRepository<OpenTradeBaseObject>>(context.GetTrades);
    }

    /// <summary>
    /// Each Create*Source method binds a factory to the user and wraps its create method in a
    /// ModelObjectFactory, so the user is fixed when the loader is built.
    /// </summary>
    private static ModelObjectFactory<OpenTradeBaseObject> CreateShareTradesSource(UserObject user)
    {
        var factory = new ShareTradeFactory { User = user };
        return new ModelObjectFactory<OpenTradeBaseObject>(factory.CreateShareTrade);
    }

    private static ModelObjectFactory<OpenTradeBaseObject> CreateShareMarginTradesSource(UserObject user)
    {
        var factory = new ShareMarginTradeFactory { User = user };
        return new ModelObjectFactory<OpenTradeBaseObject>(factory.CreateShareMarginTrade);
    }

    private static ModelObjectFactory<OpenTradeBaseObject> CreateFuturesTradesSource(UserObject user)
    {
        var factory = new FuturesTradeFactory { User = user };
        return new ModelObjectFactory<OpenTradeBaseObject>(factory.CreateFuturesTrade);
    }

    private static ModelObjectFactory<OpenTradeBaseObject> CreateForexTradesSource(UserObject user)
    {
        var factory = new ForexTradeFactory { User = user };
        return new ModelObjectFactory<OpenTradeBaseObject>(factory.CreateForexTrade);
    }

    private static ModelObjectFactory<OpenTradeBaseObject> CreateIncomeTradesSource(UserObject user, IncomeBaseObject income)
    {
        var factory = new IncomeReinvestmentFactory { Income = income, User = user };
        return new ModelObjectFactory<OpenTradeBaseObject>(factory.CreateIncomeReinvestment);
    }

    /// <summary>
    /// Sets the defaults of a new trade in the given session: owner, long position, one initial
    /// quantity row, and a conversion rate of 1.
    /// </summary>
    private static void InitializeNewOpenTrade(UnitOfWork session, UserObject user, OpenTradeBaseObject openTradeBaseObject)
    {
        // The user is looked up again in the trade's session, because XPO does not allow a
        // reference to an object loaded in another session.
        openTradeBaseObject.UserObject = GetModelObject(session, user);
        openTradeBaseObject.PositionType = PositionType.Long;

        var originalOpenTradeQuantityObject = new OpenTradeQuantityObject(session);
        openTradeBaseObject.OpenTradeQuantityObjects.Add(originalOpenTradeQuantityObject);

        // Init with default currency conversion rate
        openTradeBaseObject.CurrencyConversionRateObject = new CurrencyConversionRateObject(session);
        // A rate of 1 leaves amounts unconverted until a real rate is set.
        openTradeBaseObject.CurrencyConversionRateObject.ConversionRate = 1M;
    }

    private void InitializeTradeLists(IUnitOfWorkProvider unitOfWorkProvider, UserObject user)
    {
        ShareTrades = CreateShareTradesLoader(unitOfWorkProvider, user);
        // The same loader factory serves both lists; true becomes MarginTrade for margin trades
        // and false for the ForexTrades list.
        MarginTrades = CreateTradesLoader(unitOfWorkProvider, user, true);
        ForexTrades = CreateTradesLoader(unitOfWorkProvider, user, false);
    }

    private static DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> CreateShareTradesLoader(IUnitOfWorkProvider unitOfWorkProvider, UserObject user)
    {
        // Captures the provider and user; holder.GetTrades runs on the first read of
        // ShareTrades.Value.
        var holder = new OpenTradeQueryHolder { Session = unitOfWorkProvider, User = user };
        return new DeferredValue<UnitOfWorkList<OpenTradeBaseObject>>(holder.GetTrades);
    }

    private static DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> CreateTradesLoader(IUnitOfWorkProvider unitOfWorkProvider, UserObject user, bool marginTrade)
    {
        // The flag is stored as MarginTrade on the state object, whose GetTrades runs on the first
        // read of the list.
        var state = new PriceFetchState { Session = unitOfWorkProvider, User = user, MarginTrade = marginTrade };
        return new DeferredValue<UnitOfWorkList<OpenTradeBaseObject>>(state.GetTrades);
    }

    private void InitializeTradeLists(IUnitOfWorkProvider unitOfWorkProvider, UserObject user, IncomeBaseObject income)
    {
        // Income variants of the three list loaders; each is filtered by the given income as well
        // as the user.
        ShareTrades = CreateShareTradesLoader(unitOfWorkProvider, user, income);
        MarginTrades = CreateTradesLoader(unitOfWorkProvider, user, income, true);
        ForexTrades = CreateTradesLoader(unitOfWorkProvider, user, income, false);
    }

    private static DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> CreateShareTradesLoader(IUnitOfWorkProvider unitOfWorkProvider, UserObject user, IncomeBaseObject income)
    {
        var context = new IncomeShareTradesLoaderContext { User = user, Income = income, Session = unitOfWorkProvider };
        return new DeferredValue<UnitOfWorkList<OpenTradeBaseObject>>(context.BuildTradeQuery);
    }

    private static DeferredValue<UnitOfWorkList<OpenTradeBaseObject>> CreateTradesLoader(IUnitOfWorkProvider unitOfWorkProvider, UserObject user, IncomeBaseObject income, bool marginTrade)
    {
        // The marginTrade argument is stored as IncludeReinvestments, so it is true for
        // MarginTrades and false for ForexTrades.
        var holder = new IncomeReinvestmentQueryHolder { User = user, Income = income, IncludeReinvestments = marginTrade, Session = unitOfWorkProvider };
        return new DeferredValue<UnitOfWorkList<OpenTradeBaseObject>>(holder.GetTrades);
    }

    public IObjectRepository<OpenTradeBaseObject> GetAllOpenTrades()
    {
        // The first call runs the deferred query; later calls return the same repository.
        return AllOpenTrades.Value;
    }

    /// <summary>
    /// The open trades not yet executed (IsPending), kept up to date with the list of all open
    /// trades; the view is held here so its weak listener stays alive.
    /// </summary>
    public SortableBindingList<OpenTradeBaseObject> GetPendingOpenTradeBaseObjects()
    {
        // The filtered view is built once, over the repository's collection, so the first call
        // here also forces AllOpenTrades to load.
        if (pendingOpenTrades == null)
            pendingOpenTrades = new FilteredView<OpenTradeBaseObject>(trade => trade.IsPending, GetAllOpenTrades().DatabaseModelObjectCollection);
        return pendingOpenTrades.GetFiltered();
    }

    private FilteredView<OpenTradeBaseObject> pendingOpenTrades;

    public SortableBindingList<OpenTradeBaseObject> GetShareTrades()
    {
        // Each list getter forces only its own loader; the share, margin and forex lists load
        // independently of AllOpenTrades.
        return ShareTrades.Value.GetBindingList();
    }

    public SortableBindingList<OpenTradeBaseObject> GetMarginTrades()
    {
        return MarginTrades.Value.GetBindingList();
    }

    public SortableBindingList<OpenTradeBaseObject> GetForexTrades()
    {
        return ForexTrades.Value.GetBindingList();
    }

    /// <summary>
    /// Before a trade is deleted, its sold quantities are reallocated across its quantity rows, and
    /// the limits are then recomputed from that allocation (the same order ApplyStockSplit uses).
    /// The allocator then resets the trade's conversion rate.
    /// </summary>
    private void OnTradeDeleting(object sender, ValueEventArgs<OpenTradeBaseObject> e)
    {
        OpenTradeAllocator.AllocateSoldQuantities(e.GetValue().OpenTradeQuantityObjects);
        OpenTradeAllocator.SetQuantityLimits(e.GetValue().OpenTradeQuantityObjects);
        OpenTradeAllocator.ResetIdentityConversionRate(e.GetValue());
    }

    /// <summary>
    /// After a save, removes the close rows that point at this trade's quantity rows.
    /// </summary>
    private void OnTradeSaved(object sender, ValueEventArgs<OpenTradeBaseObject> e)
    {
        DeleteClosedQuantities(e.GetValue());
    }

    private static void DeleteClosedQuantities(OpenTradeBaseObject openTrade)
    {
        // Flattens the close quantity rows of every quantity row into one list, like SelectMany;
        // for example, rows with 2 and 1 close quantities give a list of 3.
        var closeTradeQuantityObjects = openTrade.OpenTradeQuantityObjects.Select(OidSelectorCache.Instance.GetCloseTradeQuantities)
              .Aggregate(new List<CloseTradeQuantityObject>(), (all, quantities) =>
              {
                  all.AddRange(quantities);
                  return all;
              });

        // A copy of the list is deleted, so the original list is still available for the lookup
        // below.
        openTrade.UnitOfWork.Delete(closeTradeQuantityObjects.ToList());

        // Retrieve all the closeTradeBaseObjects that are empty (no more closeTradeQuantityObject/s).
        var emptyCloseTrades = closeTradeQuantityObjects.Select(OidSelectorCache.Instance.GetCloseTradeBase)
            .Where(closeTrade => closeTrade.CloseTradeQuantityObjects.Count == 0)
            .ToList();

        openTrade.UnitOfWork.Delete(emptyCloseTrades);
    }

    public IModelHolder<OpenTradeBaseObject> GetOpenTradeObjectSet()
    {
        // Hands the shared repository to the provider, which forces the all-trades load if it has
        // not run yet.
        return GetUnitOfWorkProvider().GetObjectSet<OpenTradeBaseObject>(GetAllOpenTrades());
    }

    public IModelCollection<OpenTradeBaseObject, T> GetNestedOpenTradeCollection<T>(T openTrade) where T : OpenTradeBaseObject
    {
        // Same as above, for a nested collection rooted at the given trade.
        return GetUnitOfWorkProvider().GetNestedCollection<OpenTradeBaseObject, T>(GetAllOpenTrades(), openTrade);
    }

    public IObjectCollection<OpenTradeBaseObject, T> GetChildOpenTradeCollection<T>(T openTrade) where T : OpenTradeBaseObject
    {
        // Same as above, for a child collection of the given trade.
        return GetUnitOfWorkProvider().GetChildCollection<OpenTradeBaseObject, T>(GetAllOpenTrades(), openTrade);
    }

    public static ChangeLogWriter<T> CreateChangeLogWriter<T>(UserObject user, IObjectEvents<T> objectEvents)
        where T : OpenTradeBaseObject
    {
        // The writer records changes under the user's OpenTradeBaseObjects collection.
        var changeLogWriter = new ChangeLogWriter<T>(user,
                                                     false,
                                                     nameof(UserObject.OpenTradeBaseObjects),
                                                     objectEvents);

        // Links the trade's original quantity reference to the back-reference on the quantity row;
        // member names come from expressions, so a rename keeps them in step.
        changeLogWriter.AddFieldMapping(
            ReflectionHelper.GetMemberName<OpenTradeBaseObject, OpenTradeQuantityObject>(openTradeBaseObject => openTradeBaseObject.OriginalOpenTradeQuantityObject),
            ReflectionHelper.GetMemberName<OpenTradeQuantityObject, OpenTradeBaseObject>(originalOpenTradeQuantityObject => originalOpenTradeQuantityObject.OpenTradeBaseObject));

        // Same link for the current quantity row.
        changeLogWriter.AddFieldMapping(
            ReflectionHelper.GetMemberName<OpenTradeBaseObject, OpenTradeQuantityObject>(openTradeBaseObject => openTradeBaseObject.CurrentOpenTradeQuantityObject),
            ReflectionHelper.GetMemberName<OpenTradeQuantityObject, OpenTradeBaseObject>(currentOpenTradeQuantityObject => currentOpenTradeQuantityObject.OpenTradeBaseObject));

        return changeLogWriter;
    }

    /// <summary>
    /// Moves the open trades of one ticker, from the given date on, to another ticker, in a unit of
    /// work of its own; the counterpart of CloseTradesRepository.AssignTickerToCloseTrades. With
    /// allUsers set, every user's trades of that ticker move.
    /// </summary>
    public static void AssignTickerToOpenTrades(
        ModelKey<UserObject> user,
        ModelKey<TickerBaseObject> fromTicker,
        ModelKey<TickerBaseObject> toTicker,
        DateTime effectiveDateTime,
        bool allUsers)
    {
        // A fresh UnitOfWork, independent of any provider, so nothing else is committed along with
        // these changes.
        var unitOfWork = new UnitOfWork();

        try
        {
            // Fails before any trade is touched if the target ticker cannot be loaded.
            if (LazyDataContext.TryGetObject(unitOfWork, toTicker, out TickerBaseObject ticker) == false)
            {
                throw new BusinessModelException(string.Format(StringResolver.GetString(-997521188), StringResolver.GetString(-997519024)));
            }

            // allUsers set to true bypasses the user filter; trades on or after effectiveDateTime
            // are matched inclusively, unlike the split, which takes trades strictly before its
            // date.
            var openTrades = new XPQuery<OpenTradeBaseObject>(unitOfWork).Where(trade =>
                (trade.UserObject.Oid == user.Oid || allUsers == true)
                && trade.TickerBaseObject.Oid == fromTicker.Oid
                && trade.TransactionDateTime >= effectiveDateTime);

            // The query is enumerated here, and every ticker change is saved in one commit below.
            // If anything throws, finally disposes the unit of work without committing.
            foreach (var openTrade in openTrades)
            {
                openTrade.TickerBaseObject = ticker;
            }

            unitOfWork.CommitChanges();
        }
        finally
        {
            ((IDisposable)unitOfWork).Dispose();
        }
    }

    /// <summary>
    /// Splits the open trades of one stock opened before the effective date, in a unit of work of
    /// its own: each gets a split quantity row (original to new quantity, rounded as given) after
    /// its last row, and OpenTradeAllocator works out the row's quantity and price. With allUsers
    /// set, every user's trades of that stock are split.
    /// </summary>
    public static void ApplyStockSplit(
        ModelKey<UserObject> user,
        ModelKey<StockTickerObject> ticker,
        DateTime effectiveDateTime,
        decimal originalQuantity,
        decimal newQuantity,
        RoundingType roundingType,
        bool allUsers)
    {
        var unitOfWork = new UnitOfWork();

        try
        {
            // ToList materializes the trades before any new objects are added to this unit of
            // work.
            var openTrades = new XPQuery<OpenTradeBaseObject>(unitOfWork).Where(trade =>
                (trade.UserObject.Oid == user.Oid || allUsers == true)
                && trade.TickerBaseObject.Oid == ticker.Oid
                && trade.TransactionDateTime < effectiveDateTime).ToList();

            foreach (var openTrade in openTrades)
            {
                var split = new OpenTradeSplitQuantityObject(unitOfWork)
                {
                    SplitEffectiveDateTime = effectiveDateTime,
                    OriginalQuantity = originalQuantity,
                    NewQuantity = newQuantity,
                    RoundingType = roundingType,
                    Order = openTrade.OpenTradeQuantityObjects.Max(quantity => quantity.Order) + 1
                };
                openTrade.OpenTradeQuantityObjects.Add(split);

                // Reallocation runs after the split row is added, so the quantities that follow it
                // are recalculated. Limits are then set from that allocation.
                OpenTradeAllocator.AllocateSoldQuantities(openTrade.OpenTradeQuantityObjects);
                OpenTradeAllocator.SetQuantityLimits(openTrade.OpenTradeQuantityObjects);
            }

            // One commit covers the splits of all matched trades.
            unitOfWork.CommitChanges();
        }
        finally
        {
            ((IDisposable)unitOfWork).Dispose();
        }
    }

    /// <summary>
    /// Extends the basic change log writer with the trade's expenses and trading notes, so changes
    /// to those are logged against the open trade.
    /// </summary>
    public static ChangeLogWriter<T> CreateChangeLogWriter<T>(UserObject user, IObjectEvents<T> objectEvents,
        T openTrade, IObjectRepository<TradeExpenseObject> tradeExpenses,
        IObjectRepository<TradingNoteObject> tradingNotes)
        where T : OpenTradeBaseObject
    {
        // Starts from the basic writer with its two quantity mappings, then adds the expense and
        // note associations for this trade.
        var changeLogWriter = CreateChangeLogWriter(user, objectEvents);

        changeLogWriter.AddAssociation<TradeExpenseObject>(openTrade, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), tradeExpenses);
        changeLogWriter.AddAssociation<TradingNoteObject>(openTrade, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), tradingNotes);

        return changeLogWriter;
    }
}
