/*
 * Caches the non-deleted market objects and derives filtered lists from them, with static query
 * and soft-delete helpers for markets. The repository and the three filtered views are deferred:
 * nothing is read from the database until one of them is first accessed. Each view reads the
 * repository's Value, so first touching any view also loads the repository. Reload-markets
 * requests and OnRelevantChange refresh the loaded repository and raise Changed for listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed class MarketObjectCache : DataSourceBase {
    /// <summary>
    /// Single source for all views below; its deferred load is shared, so the database query runs
    /// once however many views are used.
    /// </summary>
    readonly DeferredValue<IObjectRepository<MarketObject>> markets;
    readonly DeferredValue<FilteredView<MarketObject>> activeCurrencyMarkets;
    readonly DeferredValue<FilteredView<MarketObject>> ordinaryMarkets;
    readonly DeferredValue<FilteredView<MarketObject>> fxMarkets;

    public MarketObjectCache(IUnitOfWorkProvider unitOfWork, Boolean subscribeToMessages, UserObject user) : base(unitOfWork, subscribeToMessages) {
        // Must be assigned before the views are built, because each view factory receives this
        // deferred value as its source.
        this.markets = LoadMarkets(unitOfWork);

        this.activeCurrencyMarkets = LoadActiveCurrencyMarkets(this.markets, user);
        this.ordinaryMarkets = LoadMarkets(this.markets, MarketType.Ordinary);
        this.fxMarkets = LoadMarkets(this.markets, MarketType.FX);

        this.RegisterWeakListener(Views.ReloadRequestType.ReloadMarkets);
    }

    DeferredValue<IObjectRepository<MarketObject>> LoadMarkets(IUnitOfWorkProvider unitOfWork) {
        return new DeferredValue<IObjectRepository<MarketObject>>(() => {
            // Soft-deleted markets are excluded here, so they drop out of every view and lookup
            // built on this repository.
            var loadedMarkets = unitOfWork.GetObjectsByCriteria<MarketObject>(session => new XPQuery<MarketObject>(session).TransformExpression(x => x.MarkedForDeletion == false));
            loadedMarkets.AddMapping(typeof(MarketObject), new ModelObjectFactory<MarketObject>((session, args) => new MarketObject(session)));
            // Binds the loaded repository to reload-markets requests; this happens inside the
            // deferred load, so an unloaded cache has nothing bound yet.
            this.BindRefresh<MarketObject>(loadedMarkets, new[] { Views.ReloadRequestType.ReloadMarkets });
            return loadedMarkets;
        });
    }

    DeferredValue<FilteredView<MarketObject>> LoadActiveCurrencyMarkets(DeferredValue<IObjectRepository<MarketObject>> allMarkets, UserObject user) {
        return new DeferredValue<FilteredView<MarketObject>>(() => {
            // The currency is looked up once, when the view is first built; a later change to the
            // user's currency is not picked up by this view.
            var currency = GetModelObject<CurrencyObject>(allMarkets.Value.GetUnitOfWorkProvider().GetUnitOfWork(), user.CurrencyObject);
            // Keeps every ordinary market plus any market priced in the user's currency; for
            // example, an FX market in the user's currency passes, while an FX market in another
            // currency does not.
            return new FilteredView<MarketObject>((x) => (x.MarketType == MarketType.Ordinary || x.CurrencyObject == currency), allMarkets.Value.DatabaseModelObjectCollection);
        });
    }

    DeferredValue<FilteredView<MarketObject>> LoadMarkets(DeferredValue<IObjectRepository<MarketObject>> allMarkets, MarketType marketType) {
        return new DeferredValue<FilteredView<MarketObject>>(() => new FilteredView<MarketObject>((x) => (x.MarketType == marketType), allMarkets.Value.DatabaseModelObjectCollection));
    }

    public IObjectRepository<MarketObject> GetAllMarkets() {
        return this.markets.Value;
    }

    public SortableBindingList<MarketObject> GetUserMarketObjects() {
        return this.activeCurrencyMarkets.Value.GetFiltered();
    }

    public SortableBindingList<MarketObject> OrdinaryMarketObjects {
        get {
            return this.ordinaryMarkets.Value.GetFiltered();
        }
    }

    public SortableBindingList<MarketObject> FxMarketObjects {
        get {
            return this.fxMarkets.Value.GetFiltered();
        }
    }

    /// <summary>
    /// Only flags the market and its tickers in the given unit of work; nothing is committed here,
    /// and rows are removed later by DeleteMarkedMarkets.
    /// </summary>
    public void MarkForDeletion(IUnitOfWorkProvider unitOfWork, MarketObject marketObject) {
        marketObject.MarkedForDeletion = true;
        var tickerRepository = new TickerRepository(unitOfWork, false, marketObject);
        foreach (TickerBaseObject ticker in tickerRepository.GetTickers().DatabaseModelObjectCollection) {
            ticker.MarkedForDeletion = true;
        }
    }

    public IModelHolder<MarketObject> GetMarketObjectSet() {
        return this.GetUnitOfWorkProvider().GetObjectSet<MarketObject>(this.GetAllMarkets());
    }

    public IObjectCollection<MarketObject, MarketObject> GetChildMarketCollection(MarketObject market) {
        return this.GetUnitOfWorkProvider().GetChildCollection<MarketObject, MarketObject>(this.GetAllMarkets(), market);
    }

    public IModelCollection<MarketObject, MarketObject> GetNestedMarketCollection(MarketObject market) {
        return this.GetUnitOfWorkProvider().GetNestedCollection<MarketObject, MarketObject>(this.GetAllMarkets(), market);
    }

    public static ChangeLogWriter<MarketObject> CreateChangeLogWriter(UserObject user, IObjectEvents<MarketObject> events) {
        return new ChangeLogWriter<MarketObject>(user, true, StringResolver.GetString(-997518054), events);
    }

    public static void DeleteMarkedMarkets() {
        // Uses its own unit of work and commits at once, so it deletes every flagged market in the
        // database, not just those in this cache; with none flagged the list is empty.
        using (var unitOfWork = new UnitOfWork()) {
            var query = new XPQuery<MarketObject>(unitOfWork);
            var xpObjects = query.Where(x => x.MarkedForDeletion == true);
            unitOfWork.Delete(xpObjects.ToList());
            unitOfWork.CommitChanges();
        }
    }

    public static IEnumerable<MarketObject> GetMarketsByNames(UnitOfWork unitOfWork, Boolean inTransaction, IReadOnlyCollection<string> names) {
        // Input names are uppercased and Name is matched against those uppercased values; the
        // projection is lazy and is read when the query runs.
        var namesToUpper = names.Select(x => x.ToUpper());
        var query = new XPQuery<MarketObject>(unitOfWork, inTransaction);
        var xpObjects = query.Where(x => namesToUpper.Contains(x.Name) == true);
        // Returns an unexecuted query ordered oldest first; each enumeration queries the database
        // again.
        return xpObjects.OrderBy(x => x.CreatedAt);
    }

    public static Boolean TryGetMarketByNameAndType(UnitOfWork unitOfWork, Boolean inTransaction, String marketName, MarketType marketType, out MarketObject market) {
        var query = new XPQuery<MarketObject>(unitOfWork, inTransaction);
        var xpObjects = query.Where(x => x.Name == marketName && x.MarketType == marketType);
        // When several markets share a name and type, the oldest by CreatedAt is returned; with no
        // match, market is null and the result is false.
        market = xpObjects.OrderBy(x => x.CreatedAt).FirstOrDefault();
        return market != null;
    }

    public static IEnumerable<MarketObject> GetMarketsByName(UnitOfWork unitOfWork, Boolean inTransaction, String marketName) {
        var query = new XPQuery<MarketObject>(unitOfWork, inTransaction);
        var xpObjects = query.Where(x => x.Name == marketName);
        return xpObjects.OrderBy(x => x.CreatedAt);
    }

    public static Boolean TryGetMarketByName(UnitOfWork unitOfWork, Boolean inTransaction, String marketName, out MarketObject market) {
        // With duplicate names, the earliest created market is chosen, through the ordering in
        // GetMarketsByName.
        market = GetMarketsByName(unitOfWork, inTransaction, marketName).FirstOrDefault();
        return market != null;
    }

    public static Boolean HasMarketNamed(UnitOfWork unitOfWork, Boolean inTransaction, String marketName) {
        MarketObject market;
        return TryGetMarketByName(unitOfWork, inTransaction, marketName, out market);
    }

    public override void OnRelevantChange() {
        // Only refreshes the list when the markets are already loaded, so a change notice never
        // triggers the deferred database load.
        if (this.markets.HasValue() == true) {
            this.GetAllMarkets().Refresh();
        }

        this.RaiseChanged(this, EventArgs.Empty);
    }
}
