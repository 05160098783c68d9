/*
 * Manages one user's close trades. The full set and its settled and pending subsets are each
 * loaded on first use, and a reload refreshes only the sets already loaded. The full set filters
 * by user and has one factory per close-trade subtype; each factory builds a close trade from a
 * matching open trade. Inserts, changes and deletes rerun sold-quantity allocation on the linked
 * open trades. Static helpers move close trades to another ticker in their own unit of work, apply
 * chosen sell quantities, build change-log writers and give typed creation calls that go through
 * the factories.
 */
#region Using Directives

using System; // For Exception class
using System.Collections.Generic; // For Generic types
using System.Linq; // For LINQ Where extension method
using DevExpress.Data.Filtering; // For criteria operator
using DevExpress.Xpo; // For UnitOfWork class
using PortfolioManager.BusinessModel.UserSellQuantity; // For UserSellQuantitiesList class
using PortfolioManager.DatabaseModel; // For CloseTradeQuantity & related classes
using PortfolioManager.DatabaseModel.TradingNote;
using Views;

#endregion

public sealed partial class CloseTradesRepository : DataSourceBase
{
    #region Private Fields

    /// <summary>
    /// The user's full close-trade repository. CloseTradeLoader builds it only when GetCloseTrades
    /// first reads Value, so constructing this class runs no query.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<CloseTradeBaseObject>> m_CloseTradeObjects;

    /// <summary>
    /// Not readonly because CreateFilteredDataCollections assigns it, and readonly fields can only
    /// be assigned in a constructor or initializer.
    /// </summary>
    private DeferredValue<UnitOfWorkList<CloseTradeBaseObject>> m_SettledCloseTradeObjects;

    /// <summary>
    /// Pending subset; it loads separately from the settled one, so reading one never loads the
    /// other.
    /// </summary>
    private DeferredValue<UnitOfWorkList<CloseTradeBaseObject>> m_PendingCloseTradeObjects;

    #endregion

    #region Constructors

    /// <summary>
    /// All three deferred fields are assigned before RegisterWeakListener. OnRelevantChange reads
    /// them, so they must be set before any reload notice can reach it.
    /// </summary>
    public CloseTradesRepository(IUnitOfWorkProvider eUnitOfWork, bool subscribeToMessages, UserObject user)
        : base(eUnitOfWork, subscribeToMessages)
    {
        m_CloseTradeObjects = GetCloseTradesLazy(eUnitOfWork, user);
        CreateFilteredDataCollections(eUnitOfWork, user);

        RegisterWeakListener(ReloadRequestType.ReloadCloseTrades);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Packs the provider, user and this instance into a loader whose LoadCloseTrades method
    /// becomes the deferred factory; nothing is fetched here.
    /// </summary>
    private DeferredValue<IObjectRepository<CloseTradeBaseObject>> GetCloseTradesLazy(
        IUnitOfWorkProvider eUnitOfWork,
        UserObject eUser)
    {
        var eLoader = new CloseTradeLoader
        {
            owner = this,
            userObject = eUser,
            dataSource = eUnitOfWork
        };

        return new DeferredValue<IObjectRepository<CloseTradeBaseObject>>(eLoader.LoadCloseTrades);
    }

    /// <summary>
    /// Both subsets use the same user filter and differ only in the settled flag passed as the
    /// third argument.
    /// </summary>
    private void CreateFilteredDataCollections(IUnitOfWorkProvider eUnitOfWork, UserObject eUser)
    {
        m_SettledCloseTradeObjects = CalculateCloseTradeObjectSubsetLazy(eUnitOfWork, eUser, true);
        m_PendingCloseTradeObjects = CalculateCloseTradeObjectSubsetLazy(eUnitOfWork, eUser, false);
    }

    /// <summary>
    /// Each call makes its own TradeSetFactory, so the two subsets hold separate filters and
    /// separate lists.
    /// </summary>
    private static DeferredValue<UnitOfWorkList<CloseTradeBaseObject>> CalculateCloseTradeObjectSubsetLazy(
        IUnitOfWorkProvider eUnitOfWork,
        UserObject eUser,
        bool bIsSettled)
    {
        var eTradeSetFactory = new TradeSetFactory
        {
            dataSource = eUnitOfWork,
            user = eUser,
            isSettled = bIsSettled
        };

        return new DeferredValue<UnitOfWorkList<CloseTradeBaseObject>>(eTradeSetFactory.CreateTradeSet);
    }

    private static ModelObjectFactory<CloseTradeBaseObject> GetCloseTradeShareCreator(UserObject user)
    {
        // Factory for CloseShareTradeObject. The key is checked against a single
        // OpenShareTradeObject type, and a mismatch throws ArgumentException before anything is
        // created. The open trade is passed through GetModelObject with the new trade's unit of
        // work, and only then are its fields copied.
        ModelObjectFactory<CloseTradeBaseObject> eCloseTradeFactory = (unitOfWork, key) =>
        {
            if (StaWindowHelper.ArgumentsMatch(false, key, new Type[] { typeof(OpenShareTradeObject) }) == false)
            {
                throw new ArgumentException(StringResolver.GetString(-997518449));
            }

            var closeTrade = new CloseShareTradeObject(unitOfWork);

            var openTrade = GetModelObject(unitOfWork, (OpenShareTradeObject) key[0]);

            InitializeCloseTrade(unitOfWork, user, closeTrade,
                openTrade);


            return closeTrade;
        };

        return eCloseTradeFactory;
    }

    /// <summary>
    /// Same pattern as the share factory, but the key must match OpenShareMarginTradeObject and a
    /// CloseShareMarginTradeObject is built.
    /// </summary>
    private static ModelObjectFactory<CloseTradeBaseObject> GetCloseTradeShareMarginCreator(UserObject user)
    {
        ModelObjectFactory<CloseTradeBaseObject> eCloseTradeFactory = (unitOfWork, key) =>
        {
            if (StaWindowHelper.ArgumentsMatch(false, key, new Type[] { typeof(OpenShareMarginTradeObject) }) == false)
            {
                throw new ArgumentException(StringResolver.GetString(-997519317));
            }

            var closeTrade = new CloseShareMarginTradeObject(unitOfWork);

            var openTrade = GetModelObject(unitOfWork, (OpenShareMarginTradeObject) key[0]);

            InitializeCloseTrade(unitOfWork, user, closeTrade,
                openTrade);

            return closeTrade;
        };

        return eCloseTradeFactory;
    }

    /// <summary>
    /// Same pattern for futures: the key must match OpenFuturesTradeObject, and the result is a
    /// CloseFuturesTradeObject.
    /// </summary>
    private static ModelObjectFactory<CloseTradeBaseObject> GetCloseTradeFuturesCreator(UserObject user)
    {
        ModelObjectFactory<CloseTradeBaseObject> eCloseTradeFactory = (unitOfWork, key) =>
        {
            if (StaWindowHelper.ArgumentsMatch(false, key, new Type[] { typeof(OpenFuturesTradeObject) }) == false)
            {
                throw new ArgumentException(StringResolver.GetString(-997519155));
            }

            var closeTrade = new CloseFuturesTradeObject(unitOfWork);

            var openTrade = GetModelObject(unitOfWork, (OpenFuturesTradeObject) key[0]);

            InitializeCloseTrade(unitOfWork, user, closeTrade,
                openTrade);

            return closeTrade;
        };

        return eCloseTradeFactory;
    }

    /// <summary>
    /// Same pattern for forex: the key must match OpenForexTradeObject, and the result is a
    /// CloseForexTradeObject.
    /// </summary>
    private static ModelObjectFactory<CloseTradeBaseObject> GetCloseTradeForexCreator(UserObject user)
    {
        ModelObjectFactory<CloseTradeBaseObject> eCloseTradeFactory = (unitOfWork, key) =>
        {
            if (StaWindowHelper.ArgumentsMatch(false, key, new Type[] { typeof(OpenForexTradeObject) }) == false)
            {
                throw new ArgumentException(StringResolver.GetString(-997518340));
            }

            var closeTrade = new CloseForexTradeObject(unitOfWork);

            var openTrade = GetModelObject(unitOfWork, (OpenForexTradeObject) key[0]);

            InitializeCloseTrade(unitOfWork, user, closeTrade,
                openTrade);

            return closeTrade;
        };

        return eCloseTradeFactory;
    }

    /// <summary>
    /// The user comes from GetModelObject in the given unit of work; ticker and account are shared
    /// with the open trade. The currency rate is a new object whose three values are copied, so
    /// later edits to the close trade's rate object do not touch the open trade's. For example, an
    /// open trade with rate 1.25 gives the close trade its own rate object also set to 1.25.
    /// </summary>
    private static void InitializeCloseTrade(UnitOfWork unitOfWork, UserObject user,
        CloseTradeBaseObject closeTrade, OpenTradeBaseObject openTrade)
    {
        closeTrade.UserObject = GetModelObject(unitOfWork, user);
        closeTrade.TickerBaseObject = openTrade.TickerBaseObject;
        closeTrade.AccountObject = openTrade.AccountObject;

        closeTrade.CurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfWork);
        closeTrade.CurrencyConversionRateObject.SourceCurrencyObject = openTrade.CurrencyConversionRateObject.SourceCurrencyObject;
        closeTrade.CurrencyConversionRateObject.ConversionRate = openTrade.CurrencyConversionRateObject.ConversionRate;
        closeTrade.CurrencyConversionRateObject.TargetCurrencyObject = openTrade.CurrencyConversionRateObject.TargetCurrencyObject;
    }

    /// <summary>
    /// Runs on insert, change and delete. It collects the quantities of every open trade that the
    /// close trade's quantities draw on. If two close quantities point into the same open trade
    /// with three quantities, the sequence holds six entries. The SelectMany is deferred, so each
    /// allocator call enumerates the collections as they stand at that moment.
    /// </summary>
    private void CloseTradeObjects_MasterDataChanged(object sender, ValueEventArgs<CloseTradeBaseObject> e)
    {
        var eOpenTradeQuantities = e.GetValue().CloseTradeQuantityObjects
            .SelectMany(eQuantity => eQuantity.OpenTradeQuantityObject.OpenTradeBaseObject.OpenTradeQuantityObjects);

        OpenTradeAllocator.AllocateSoldQuantities(eOpenTradeQuantities);
        OpenTradeAllocator.SetQuantityLimits(eOpenTradeQuantities);
        OpenTradeAllocator.ResetIdentityConversionRate(e.GetValue());
    }

    #endregion Private Methods

    #region Public API - Methods

    /// <summary>
    /// The first call runs LoadCloseTrades; every accessor below that uses GetCloseTrades triggers
    /// that load too.
    /// </summary>
    public IObjectRepository<CloseTradeBaseObject> GetCloseTrades()
    {
        return m_CloseTradeObjects.Value;
    }

    /// <summary>
    /// Binding list view of the full repository; calling it loads the full set if not yet loaded.
    /// </summary>
    public SortableBindingList<CloseTradeBaseObject> GetCloseTradeCollection()
    {
        return GetCloseTrades().DatabaseModelObjectCollection;
    }

    /// <summary>
    /// The first call builds and loads the settled list through TradeSetFactory.CreateTradeSet.
    /// </summary>
    public SortableBindingList<CloseTradeBaseObject> GetSettledCloseTrades()
    {
        return m_SettledCloseTradeObjects.Value.GetBindingList();
    }

    /// <summary>
    /// The first call builds and loads the pending list.
    /// </summary>
    public SortableBindingList<CloseTradeBaseObject> GetPendingCloseTrades()
    {
        return m_PendingCloseTradeObjects.Value.GetBindingList();
    }

    /// <summary>
    /// Passes the full repository to the unit-of-work provider, loading it first if needed.
    /// </summary>
    public IModelHolder<CloseTradeBaseObject> GetCloseTradeObjectSet()
    {
        return GetUnitOfWorkProvider().GetObjectSet<CloseTradeBaseObject>(GetCloseTrades());
    }

    /// <summary>
    /// Child collection of one close trade within the full repository; T narrows the subtype.
    /// </summary>
    public IObjectCollection<CloseTradeBaseObject, T> GetChildCloseTradeCollection<T>(T closeTrade)
        where T : CloseTradeBaseObject
    {
        return GetUnitOfWorkProvider().GetChildCollection<CloseTradeBaseObject, T>(GetCloseTrades(), closeTrade);
    }

    /// <summary>
    /// Nested collection of one close trade within the full repository, loading that repository
    /// first if needed.
    /// </summary>
    public IModelCollection<CloseTradeBaseObject, T> GetNestedCloseTradeCollection<T>(T closeTrade)
        where T : CloseTradeBaseObject
    {
        return GetUnitOfWorkProvider().GetNestedCollection<CloseTradeBaseObject, T>(GetCloseTrades(), closeTrade);
    }

    /// <summary>
    /// Each HasValue check skips sets nobody has read, so a reload never forces a first load.
    /// Changed is raised even when nothing was refreshed.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (m_CloseTradeObjects.HasValue())
        {
            GetCloseTrades().Refresh();
        }

        if (m_SettledCloseTradeObjects.HasValue())
        {
            m_SettledCloseTradeObjects.Value.Refresh();
        }

        if (m_PendingCloseTradeObjects.HasValue())
        {
            m_PendingCloseTradeObjects.Value.Refresh();
        }

        RaiseChanged(this, EventArgs.Empty);
    }

    #endregion Public API - Methods

    #region Public Static Methods

    /// <summary>
    /// Works in a fresh UnitOfWork, apart from the repository's sessions. Changes are committed
    /// once, after every matching trade is reassigned, and the session is disposed in finally
    /// whether or not the commit is reached.
    /// </summary>
    public static void AssignTickerToCloseTrades(
        ModelKey<UserObject> user, 
        ModelKey<TickerBaseObject> fromTicker,
        ModelKey<TickerBaseObject> toTicker,
        DateTime effectiveDateTime,
        bool allUsers)
    {
        var eSourceSession = new UnitOfWork();

        try
        {
            // The target ticker is looked up in the same session as the trades, so the assignment
            // below uses an object of that session. If it is not found, a BusinessModelException
            // is thrown before any query runs.
            if (LazyDataContext.TryGetObject(eSourceSession, toTicker, out TickerBaseObject eTicker) == false)
            {
                throw new BusinessModelException(string.Format(StringResolver.GetString(-997521188), StringResolver.GetString(-997519024)));
            }

            // The LINQ query is translated and run only when the foreach enumerates it.
            var eCloseTrades = new XPQuery<CloseTradeBaseObject>(eSourceSession);

            // The all-users flag widens the match to every user's trades for this ticker, so
            // with it set the user key is ignored entirely; ticker and the date bound still apply,
            // and the date is inclusive.
            var eFilteredTrades = eCloseTrades.Where(trade =>
                (trade.UserObject.Oid == user.Oid || allUsers == true)
                && trade.TickerBaseObject.Oid == fromTicker.Oid
                && trade.TransactionDateTime >= effectiveDateTime);

            foreach (var eFilterTrade in eFilteredTrades)
            {
                eFilterTrade.TickerBaseObject = eTicker;
            }

            eSourceSession.CommitChanges();
        }
        finally
        {
            ((IDisposable)eSourceSession).Dispose();
        }
    }

    /// <summary>
    /// Edited entries with QuantityToSell 0 delete their close quantity; otherwise the quantity is
    /// overwritten, for example 40 sets Quantity to 40. Allocation and limits are then rerun for
    /// the open trade behind it. New entries create a CloseTradeQuantityObject only when above
    /// zero, so 0 or less adds nothing. New entries trigger no reallocation here. Any other entry
    /// type throws.
    /// </summary>
    private static void UpdateCloseTradeQuantities(UnitOfWork eUnitOfWork, CloseTradeBaseObject closeTrade,
        UserSellQuantitiesList selectedData)
    {
        foreach (var eUserSellQuantity in selectedData.BusinessModels)
        {
            if (eUserSellQuantity is EditUserSellQuantity)
            {
                var eEditUserSellQuantity = (EditUserSellQuantity) eUserSellQuantity;

                var eCloseTradeQuantity = eEditUserSellQuantity.CloseTradeQuantityObject;

                if (eEditUserSellQuantity.QuantityToSell == 0)
                {
                    eCloseTradeQuantity.DeleteFromSession();
                }
                else
                {
                    eCloseTradeQuantity.Quantity = eEditUserSellQuantity.QuantityToSell;
                }

                var eCoveredOpenTradeQuantities = eCloseTradeQuantity.OpenTradeQuantityObject.OpenTradeBaseObject.OpenTradeQuantityObjects;
                OpenTradeAllocator.AllocateSoldQuantities(eCoveredOpenTradeQuantities);
                OpenTradeAllocator.SetQuantityLimits(eCoveredOpenTradeQuantities);
            }
            else if (eUserSellQuantity is NewUserSellQuantity)
            {
                if (eUserSellQuantity.QuantityToSell > 0)
                {
                    // The new quantity is tied to the close trade here and added to the open
                    // trade's quantity list on the next line, so both sides reference it.
                    var eNewCloseQuantityObject = new CloseTradeQuantityObject(eUnitOfWork) { Quantity = eUserSellQuantity.QuantityToSell, CloseTradeBaseObject = closeTrade };

                    eUserSellQuantity.OpenTradeQuantityObject.CloseTradeQuantityObjects.Add(eNewCloseQuantityObject);
                }
            }
            else
            {
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997518997), eUserSellQuantity.GetType()));
            }
        }
    }

    /// <summary>
    /// Uses the close trade's own UnitOfWork, so new quantity objects join the same session as the
    /// trade.
    /// </summary>
    public static void ApplySellQuantities(CloseTradeBaseObject closeTrade,
        UserSellQuantitiesList selectedData)
    {
        UpdateCloseTradeQuantities(closeTrade.UnitOfWork, closeTrade, selectedData);
    }

    public static void ApplySellQuantities(CloseTradeBaseObject closeTrade)
    {
    }

    /// <summary>
    /// Takes the same path as ApplySellQuantities with a list.
    /// </summary>
    public static void RefreshSellQuantities(CloseTradeBaseObject closeTrade,
        UserSellQuantitiesList selectedData)
    {
        UpdateCloseTradeQuantities(closeTrade.UnitOfWork, closeTrade, selectedData);
    }

    /// <summary>
    /// Basic writer for close-trade events; the overload below adds associations on top of it.
    /// </summary>
    public static ChangeLogWriter<T> CreateChangeLogWriter<T>(UserObject user, IObjectEvents<T> events)
        where T : CloseTradeBaseObject
    {
        return new ChangeLogWriter<T>(user, false, StringResolver.GetString(-997519047), events);
    }

    public static ChangeLogWriter<T> CreateChangeLogWriter<T>(UserObject user, IObjectEvents<T> events,
        T closeTrade, IObjectRepository<TradeExpenseObject> expenses,
        IObjectRepository<TradingNoteObject> tradingNotes)
        where T : CloseTradeBaseObject
    {
        // Builds the basic writer first, then links expenses and trading notes to this close trade
        // so their changes are logged with it.
        var eChangeLogWriter = CreateChangeLogWriter(user, events);

        eChangeLogWriter.AddAssociation<TradeExpenseObject>(closeTrade, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), expenses);
        eChangeLogWriter.AddAssociation<TradingNoteObject>(closeTrade, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), tradingNotes);

        return eChangeLogWriter;
    }

    #endregion Public Static Methods

    #region Type-safe access to methods

    /// <summary>
    /// Wraps the open trade in an object array. When closeTrades comes from LoadCloseTrades, this
    /// array is the key that the mapped share factory checks.
    /// </summary>
    public static CloseShareTradeObject CreateCloseShareTrade(IObjectRepository<CloseTradeBaseObject> closeTrades,
        OpenShareTradeObject openTrade)
    {
        return closeTrades.CreateObject<CloseShareTradeObject>(new object[] { openTrade });
    }

    /// <summary>
    /// Typed entry point for the share-margin factory; the array carries the open trade as its only
    /// key element.
    /// </summary>
    public static CloseShareMarginTradeObject CreateCloseShareMarginTrade(
        IObjectRepository<CloseTradeBaseObject> closeTrades, OpenShareMarginTradeObject openTrade)
    {
        return closeTrades.CreateObject<CloseShareMarginTradeObject>(new object[] { openTrade });
    }

    /// <summary>
    /// Typed entry point for the futures factory, with the same single-element key.
    /// </summary>
    public static CloseFuturesTradeObject CreateCloseFuturesTrade(IObjectRepository<CloseTradeBaseObject> closeTrades, OpenFuturesTradeObject openTrade)
    {
        return closeTrades.CreateObject<CloseFuturesTradeObject>(new object[] { openTrade });
    }

    /// <summary>
    /// Typed entry point for the forex factory, with the same single-element key.
    /// </summary>
    public static CloseForexTradeObject CreateCloseForexTrade(IObjectRepository<CloseTradeBaseObject> closeTrades, OpenForexTradeObject openTrade)
    {
        return closeTrades.CreateObject<CloseForexTradeObject>(new object[] { openTrade });
    }

    #endregion Type-safe access to methods

    #region Nested Types

    private sealed partial class TradeSetFactory
    {
        /// <summary>
        /// These fields are set through an object initializer in
        /// CalculateCloseTradeObjectSubsetLazy and are read when the list is built or filtered.
        /// </summary>
        public IUnitOfWorkProvider dataSource;

        public UserObject user;

        public bool isSettled;

        /// <summary>
        /// The user's settled close trades when isSettled is set, the pending ones otherwise.
        /// </summary>
        private IQueryable<CloseTradeBaseObject> FilterTrades(UnitOfWork unitOfWork, XPQuery<CloseTradeBaseObject> query) =>
            query.Where(trade => trade.UserObject.Oid == user.Oid && trade.IsPending != isSettled);

        /// <summary>
        /// Runs inside the deferred factory. It takes the provider's unit of work, passes
        /// FilterTrades as the list's filter, and LoadAndMarkAll loads the matching trades at once.
        /// </summary>
        internal UnitOfWorkList<CloseTradeBaseObject> CreateTradeSet()
        {
            var eUnitOfWork = dataSource.GetUnitOfWork();

            Func<UnitOfWork, XPQuery<CloseTradeBaseObject>, IQueryable<CloseTradeBaseObject>> eFilterFunction = FilterTrades;

            var eTradeSet = new UnitOfWorkList<CloseTradeBaseObject>(eUnitOfWork, eFilterFunction);

            eTradeSet.LoadAndMarkAll();

            return eTradeSet;
        }
    }

    private sealed partial class CloseTradeLoader
    {
        public UserObject userObject;

        public IUnitOfWorkProvider dataSource;

        public CloseTradesRepository owner;

        /// <summary>
        /// The unitOfWork argument is unused; the criterion compares the UserObject.Oid path with
        /// the stored user's Oid.
        /// </summary>
        private CriteriaOperator GetUserCriteria(UnitOfWork unitOfWork) =>
            new BinaryOperator("UserObject.Oid", userObject.Oid);

        /// <summary>
        /// Fetches the user's close trades by criteria and registers one creation factory per
        /// close-trade subtype, so CreateObject for a subtype is routed to its factory.
        /// </summary>
        internal IObjectRepository<CloseTradeBaseObject> LoadCloseTrades()
        {
            Func<UnitOfWork, CriteriaOperator> eCriteriaFunction = GetUserCriteria;

            var eCurrentCloseTradeObjects = dataSource.GetObjectsByCriteria<CloseTradeBaseObject>(eCriteriaFunction);

            eCurrentCloseTradeObjects.AddMapping(typeof(CloseShareTradeObject), GetCloseTradeShareCreator(userObject));
            eCurrentCloseTradeObjects.AddMapping(typeof(CloseShareMarginTradeObject), GetCloseTradeShareMarginCreator(userObject));
            eCurrentCloseTradeObjects.AddMapping(typeof(CloseFuturesTradeObject), GetCloseTradeFuturesCreator(userObject));
            eCurrentCloseTradeObjects.AddMapping(typeof(CloseForexTradeObject), GetCloseTradeForexCreator(userObject));

            // Inserting, changing and deleting a close trade all run the same reallocation, keeping
            // the open trades' sold quantities in step with every kind of change.
            eCurrentCloseTradeObjects.AddItemInsertedHandler(new EventHandler<ValueEventArgs<CloseTradeBaseObject>>(owner.CloseTradeObjects_MasterDataChanged));
            eCurrentCloseTradeObjects.AddItemChangedHandler(new EventHandler<ValueEventArgs<CloseTradeBaseObject>>(owner.CloseTradeObjects_MasterDataChanged));
            eCurrentCloseTradeObjects.AddItemDeletedHandler(new EventHandler<ValueEventArgs<CloseTradeBaseObject>>(owner.CloseTradeObjects_MasterDataChanged));

            // Binds refresh to the same ReloadCloseTrades request that the constructor listens
            // for.
            owner.BindRefresh(eCurrentCloseTradeObjects, new[] { ReloadRequestType.ReloadCloseTrades });

            return eCurrentCloseTradeObjects;
        }
    }

    #endregion Nested Types
}
