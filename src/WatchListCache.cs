/*
 * Serves watch lists from a repository that is built only when first requested. The constructor
 * wraps the repository setup in a deferred value and registers a weak listener for
 * ReloadWatchLists. Every accessor below goes through GetWatchLists and so triggers that setup.
 * Static helpers create change-log writers and look watch lists up by name with an XPO query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PortfolioManager.DatabaseModel;

using DevExpress.Xpo;

using Views;

/// <summary>
/// Watch list cache; its repository query is built on first use and its list is refreshed on schema
/// reload events.
/// </summary>
public sealed class WatchListCache : DataSourceBase
{
    #region Init

    private readonly DeferredValue<IObjectRepository<WatchListObject>> m_WatchListsQueryLazy;

    public WatchListCache(IUnitOfWorkProvider unitOfWorkProvider, Boolean subscribeToMessages)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        // The query is not created here; only the deferred wrapper is.
        m_WatchListsQueryLazy = InitQuery(unitOfWorkProvider);

        RegisterWeakListener(ReloadRequestType.ReloadWatchLists);
    }

    private static WatchListObject CreateWatchList(UnitOfWork uow, object[] collectionPropertiesToFilter)
    {
        // Creates a new watch list in the unit of work the repository passes in.
        return new WatchListObject(uow);
    }

    private DeferredValue<IObjectRepository<WatchListObject>> InitQuery(IUnitOfWorkProvider unitOfWorkProvider)
    {
        return new DeferredValue<IObjectRepository<WatchListObject>>(() =>
        {
            var returnValue = unitOfWorkProvider.GetObjects<WatchListObject>();
            // New WatchListObject instances in this repository are made by CreateWatchList.
            returnValue.AddMapping(typeof(WatchListObject), new ModelObjectFactory<WatchListObject>(CreateWatchList));

            // ReloadWatchLists is bound with no rule set; ReloadWatchList is bound with a rule set
            // that is switched off and keys each item by its watch list ID converted to a string
            // array.
            BindRefresh<WatchListObject>(returnValue, new[] { ReloadRequestType.ReloadWatchLists });

            BindRefresh<WatchListObject>(returnValue, ruleSet =>
            {
                ruleSet.SetEnabled(false);
                ruleSet.SetKeySelector(el => el.TypeSafeWatchListObjectID.ToStringArray());
            }, new[] { ReloadRequestType.ReloadWatchList });

            return returnValue;
        });
    }

    public IObjectRepository<WatchListObject> GetWatchLists()
    {
        return m_WatchListsQueryLazy.Value;
    }

    public IModelHolder<WatchListObject> GetWatchListObjectSet()
    {
        // Like the two collection getters below, this builds the deferred query if it does not
        // exist yet.
        return GetUnitOfWorkProvider().GetObjectSet<WatchListObject>(GetWatchLists());
    }

    public IObjectCollection<WatchListObject, WatchListObject> GetChildWatchListCollection(WatchListObject exampleObject)
    {
        return GetUnitOfWorkProvider().GetChildCollection<WatchListObject, WatchListObject>(GetWatchLists(), exampleObject);
    }

    public IModelCollection<WatchListObject, WatchListObject> GetNestedWatchListCollection(WatchListObject exampleObject)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<WatchListObject, WatchListObject>(GetWatchLists(), exampleObject);
    }

    /// <summary>
    /// Refreshes the list only if the query was already built, so a change event never forces the
    /// deferred query to be created.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (m_WatchListsQueryLazy.HasValue())
        {
            GetWatchLists().Refresh();
        }

        // Listeners are notified even when the query was never built and nothing was refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }

    #endregion Init

    #region Change log

    public static ChangeLogWriter<WatchListObject> CreateChangeLogWriter(UserObject userObject,
                                                                        IObjectEvents<WatchListObject> events)
    {
        // Both overloads start from this writer, so the true flag and resolved name are common to
        // them.
        return new ChangeLogWriter<WatchListObject>(userObject, true, StringResolver.GetString(-997516017), events);
    }

    public static ChangeLogWriter<WatchListObject> CreateChangeLogWriter(UserObject userObject,
                                                                        IObjectEvents<WatchListObject> events,
                                                                        WatchListObject watchListObject,
                                                                        IObjectRepository<SymbolObject> symbols)
    {
        var entry = CreateChangeLogWriter(userObject, events);
        // Adds a SymbolObject association for the given watch list, using two resolved names and
        // the symbol repository.
        entry.AddAssociation<SymbolObject>(watchListObject, StringResolver.GetString(-997515778),
                                           StringResolver.GetString(-997515796), symbols);

        return entry;
    }

    #endregion Change log

    #region Querying

    public static IEnumerable<WatchListObject> QueryWatchListsByName(UnitOfWork uow, Boolean inTransaction, string name)
    {
        var query = new XPQuery<WatchListObject>(uow, inTransaction);

        // Filters on Name equal to the argument and sorts by CreatedAt ascending; the query runs
        // only when enumerated.
        return query.Where(watchList => watchList.Name == name)
                    .OrderBy(watchList => watchList.CreatedAt);
    }

    public static bool TryGetWatchListByName(UnitOfWork uow, Boolean inTransaction, string name,
                                             out WatchListObject watchListObject)
    {
        var all = QueryWatchListsByName(uow, inTransaction, name);

        // With duplicate names the earliest created wins; no match gives null and false.
        watchListObject = all.FirstOrDefault();

        return watchListObject != null;
    }

    #endregion Querying
}
