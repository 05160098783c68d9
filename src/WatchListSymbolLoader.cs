/*
 * Loads and maintains the symbols of one watch list. The repository is built only on first use: a
 * query for symbols whose watch list matches by Oid, a factory that attaches new symbols to that
 * list, handlers that upper-case ticker symbols, and a refresh binding for watch list reloads.
 * AddTickers creates symbols for tickers that are not yet in the list. OnRelevantChange refreshes
 * the repository only once it has been built, and it always raises Changed.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using Views;

public sealed partial class WatchListSymbolLoader : DataSourceBase
{
    /// <summary>
    /// Holds the symbol repository until its first read, because building it runs the database
    /// query.
    /// </summary>
    readonly DeferredValue<IObjectRepository<SymbolObject>> symbolObjects;

    public WatchListSymbolLoader(IUnitOfWorkProvider unitOfWorkFactory, bool subscribeToMessages, WatchListObject associatedWatchListObject)
        : base(unitOfWorkFactory, subscribeToMessages)
    {
        symbolObjects = CreateSymbolObjects(unitOfWorkFactory, associatedWatchListObject);
    }

    /// <summary>
    /// New symbols are attached to the watch list object fetched into their own unit of work, not
    /// to the caller's instance.
    /// </summary>
    static ModelObjectFactory<SymbolObject> CreateSymbolFactory(WatchListObject associatedWatchListObject)
        => new ModelObjectFactory<SymbolObject>((uow, args) => new SymbolObject(uow)
        {
            WatchListObject =
                GetModelObject<WatchListObject>(uow, associatedWatchListObject)
        });

    static CriteriaOperator GetSymbolObjectsCriteria(UnitOfWork unitOfWork, WatchListObject watchListObject) =>
        new BinaryOperator("WatchListObject.Oid", watchListObject.Oid);

    DeferredValue<IObjectRepository<SymbolObject>> CreateSymbolObjects(IUnitOfWorkProvider unitOfWorkFactory, WatchListObject associatedWatchListObject)
        => new DeferredValue<IObjectRepository<SymbolObject>>(() =>
        {
            var xpoSubsetCollection = unitOfWorkFactory.GetObjectsByCriteria<SymbolObject>(uow => GetSymbolObjectsCriteria(uow, associatedWatchListObject));
            xpoSubsetCollection.AddMapping(typeof(SymbolObject), CreateSymbolFactory(associatedWatchListObject));
            // Inserts and changes both upper-case the ticker, so edits made after loading are
            // normalised too.
            xpoSubsetCollection.AddItemInsertedHandler(xpoSubsetCollection_OnSymbolObjectChanged);
            xpoSubsetCollection.AddItemChangedHandler(xpoSubsetCollection_OnSymbolObjectChanged);
            // Reload requests of type ReloadWatchList refresh this collection. The key selector
            // keys each symbol by its watch list's ID as a string array.
            BindRefresh(xpoSubsetCollection,
                    ruleSet =>
                    {
                        ruleSet.SetEnabled(true);
                        ruleSet.SetKeySelector(symbolObject => symbolObject.WatchListObject.TypeSafeWatchListObjectID.ToStringArray());
                    },
                    new[] { Views.ReloadRequestType.ReloadWatchList });
            return xpoSubsetCollection;
        });

    void xpoSubsetCollection_OnSymbolObjectChanged(object sender, ValueEventArgs<SymbolObject> e)
    {
        // A null ticker stays null, because the null-conditional operator skips ToUpperInvariant.
        e.GetValue().TickerSymbol = (e.GetValue().TickerSymbol
                                       ?.ToUpperInvariant());
    }

    public IObjectRepository<SymbolObject> GetSymbols()
        => symbolObjects.Value;
    /// <summary>
    /// GetSymbols builds the repository here if it has not been loaded yet.
    /// </summary>
    public void AddTickers(MarketObject marketObject, string[] usedTickerSymbols) => WatchListSymbolLoader.AddTickers(GetSymbols(), marketObject, usedTickerSymbols);

    static void AddTickers(IObjectRepository<SymbolObject> databaseModelObjectCollection, MarketObject marketObject, string[] usedTickerSymbols)
    {
        // Except is a set difference using the default case-sensitive string comparison, and it
        // also removes duplicates. For example, tickers {"ES","NQ","ES"} with "ES" already stored
        // yield only "NQ".
        var symbolObjectsToAdd = usedTickerSymbols.Except(databaseModelObjectCollection.DatabaseModelObjectCollection.Select(_ => _.TickerSymbol));
        // ToList computes the whole difference before the loop starts creating objects in the
        // collection that Except reads from.
        foreach (var tickerSymbolObject in symbolObjectsToAdd.ToList())
        {
            var symbolObject = databaseModelObjectCollection.CreateObject<SymbolObject>();
            symbolObject.MarketObject = marketObject;
            symbolObject.TickerSymbol = tickerSymbolObject;
        }
    }

    /// <summary>
    /// The list is refreshed only if the repository already exists, so a change never forces the
    /// deferred query to load.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (symbolObjects.HasValue())
        {
            GetSymbols().Refresh();
        }
        // Listeners are notified even when nothing was loaded and so nothing was refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }
}
