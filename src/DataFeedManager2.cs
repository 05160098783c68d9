/*
 * Keeps each user's configured data feeds and pairs them with the plugin types that can run them.
 * Plugin types are found by reflection in the executing assembly. The user's stored feed records
 * are loaded through a repository, and each record whose plugin is still present becomes an
 * ActiveDataFeed holding its settings. Every collection is built lazily by a DeferredValue on
 * first read, and the builders depend on each other: the lookup dictionary and the historical list
 * read DataFeedPluginInfos, and the active list reads both the records and the dictionary. The
 * add, update, move and remove methods change the records, copy any priority change into the
 * matching ActiveDataFeed settings, and then commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.Controller;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DatabaseModel;
using Views;

public sealed partial class DataFeedManager2 : DataSourceBase
{
    /// <summary>
    /// Plugin lookup keyed by ID and built from DataFeedPluginInfos on first use; ToDictionary
    /// throws if two plugins report the same ID.
    /// </summary>
    private readonly DeferredValue<Dictionary<string, DataFeedPluginInfo>> dataFeedPluginInfoDictionary;
    private readonly DeferredValue<ObservableList<DataFeedPluginInfo>> dataFeedPluginInfos;
    private readonly DeferredValue<ObservableList<DataFeedPluginInfo>> historicalPluginInfos;
    /// <summary>
    /// Built on first read of ActiveDataFeeds; OnRelevantChange clears and refills this same list
    /// instead of replacing it, so anything holding the list keeps its reference.
    /// </summary>
    private readonly DeferredValue<ObservableList<ActiveDataFeed>> activeDataFeeds;
    /// <summary>
    /// Repository of the feed records that belong to the given user, loaded by DataFeedObjectLoader
    /// when first read.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<DataFeedObject>> dataFeedObjects;
    private readonly MarketObjectCache marketObjectCache;

    /// <summary>
    /// Only sets up the deferred builders, so no reflection or database query runs until a property
    /// or getter is read.
    /// </summary>
    public DataFeedManager2(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        marketObjectCache = new MarketObjectCache(unitOfWorkProvider, subscribeToMessages, userObject);
        dataFeedObjects = CreateDataFeedObjects(unitOfWorkProvider, userObject);
        dataFeedPluginInfos = CreateDataFeedPluginInfos();
        historicalPluginInfos = CreateHistoricalPluginInfos();
        // The lambda reads DataFeedPluginInfos only when the dictionary is first needed, so its
        // place among these assignments does not affect the result.
        dataFeedPluginInfoDictionary = new DeferredValue<Dictionary<string, DataFeedPluginInfo>>(() => DataFeedPluginInfos.ToDictionary(a => a.ID));
        activeDataFeeds = CreateActiveDataFeeds();

        // Registers for ReloadDataFeeds requests, the same request type that UpdateDataFeed raises
        // and that the record repository is bound to.
        RegisterWeakListener(ReloadRequestType.ReloadDataFeeds);
    }

    private IObjectRepository<DataFeedObject> GetDataFeedObjects()
    {
        return dataFeedObjects.Value;
    }

    private DeferredValue<IObjectRepository<DataFeedObject>> CreateDataFeedObjects(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        var loader = new DataFeedObjectLoader();
        loader.Owner = this;
        loader.User = userObject;
        loader.Session = unitOfWorkProvider;

        // The loader's LoadObjects method becomes the factory, so the user's records are queried
        // on the first access to dataFeedObjects.Value.
        return new DeferredValue<IObjectRepository<DataFeedObject>>(loader.LoadObjects);
    }

    private static DeferredValue<ObservableList<DataFeedPluginInfo>> CreateDataFeedPluginInfos()
    {
        return new DeferredValue<ObservableList<DataFeedPluginInfo>>(() =>
        {
            var result = new ObservableList<DataFeedPluginInfo>();

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Collects the assembly's types that can be assigned to DataFeedBase; each one that
            // passes the default TypeFilter becomes one DataFeedPluginInfo.
            var types = ReflectionHelper.GetAssignableTypes(assembly, typeof(DataFeedBase));
            foreach (var type in types)
            {
                if (!TypeFilter.Default().Matches(type))
                {
                    continue;
                }

                var dataFeedPluginInfo = new DataFeedPluginInfo(type);
                result.Add(dataFeedPluginInfo);
            }

            return result;
        });
    }

    private DeferredValue<ObservableList<DataFeedPluginInfo>> CreateHistoricalPluginInfos()
    {
        return new DeferredValue<ObservableList<DataFeedPluginInfo>>(() =>
        {
            var result = new ObservableList<DataFeedPluginInfo>();
            // Keeps only plugins whose DataFeedDataType is Historical, so building this list also
            // triggers plugin discovery if it has not run yet.
            result.AddRange(DataFeedPluginInfos.Where(a => a.DataFeedDataType == DataFeedDataType.Historical));
            return result;
        });
    }

    private DeferredValue<ObservableList<ActiveDataFeed>> CreateActiveDataFeeds()
    {
        return new DeferredValue<ObservableList<ActiveDataFeed>>(() =>
        {
            var result = new ObservableList<ActiveDataFeed>();
            ReloadDataFeeds(result);
            return result;
        });
    }

    /// <summary>
    /// Fills the given list, rather than ActiveDataFeeds, so that the deferred builder can call it
    /// before the property has a value.
    /// </summary>
    private void ReloadDataFeeds(ObservableList<ActiveDataFeed> activeDataFeeds2)
    {
        // Loops over a ToList snapshot because records whose plugin is missing are deleted inside
        // the loop.
        foreach (var dataFeedObject in GetDataFeedObjects().DatabaseModelObjectCollection.ToList())
        {
            DataFeedPluginInfo dataFeedPluginInfo;
            // A record whose DataFeedID matches no discovered plugin is deleted instead of being
            // loaded.
            if (GetPluginInfosById().TryGetValue(dataFeedObject.DataFeedID, out dataFeedPluginInfo))
            {
                IDataFeedSettings dataFeedSettings = PluginReflection.CreateSettings(dataFeedPluginInfo.Type);
                ReadDataFeedSettings(GetUnitOfWorkProvider(), dataFeedObject, dataFeedSettings);

                ActiveDataFeed activeDataFeed = new ActiveDataFeed(dataFeedObject.TypeSafeDataFeedObjectID, dataFeedPluginInfo, dataFeedSettings);
                activeDataFeeds2.Add(activeDataFeed);
            }
            else // not existing this plugin anymore.
            {
                GetDataFeedObjects().DeleteItem(dataFeedObject);
            }
            // Commits once for each record, so any deletes are saved as the loop goes.
            GetUnitOfWorkProvider().CommitChanges();
        }
    }

    /// <summary>
    /// Copies the stored market, priority, error limit, thread count, update interval and manual
    /// flag into the new settings object, then fills in the plugin-specific part.
    /// </summary>
    private static void ReadDataFeedSettings(IUnitOfWorkProvider unitOfWorkProvider, DataFeedObject dataFeedObject, IDataFeedSettings dataFeedSettings)
    {
        dataFeedSettings.CommonSettings.MarketInfo = new PortfolioManager.Core.MarketInfo(dataFeedObject.MarketObject);
        dataFeedSettings.CommonSettings.Priority = dataFeedObject.Priority;
        dataFeedSettings.CommonSettings.MaxErrors = dataFeedObject.MaxErrors;
        dataFeedSettings.CommonSettings.MaxThreads = dataFeedObject.MaxThreads;
        dataFeedSettings.CommonSettings.UpdateIntervalInSeconds = dataFeedObject.UpdateIntervalInSeconds;
        dataFeedSettings.CommonSettings.IsManual = dataFeedObject.IsManual;

        GetCustomPluginSettings(unitOfWorkProvider, dataFeedObject, dataFeedSettings);
    }

    /// <summary>
    /// Custom settings are copied straight from the record. Simple settings are read through a
    /// PluginSettingsWriter keyed by a FeedLabel built from the record. Any other CustomizationKind
    /// throws.
    /// </summary>
    private static void GetCustomPluginSettings(IUnitOfWorkProvider unitOfWorkProvider, DataFeedObject dataFeedObject, IDataFeedSettings dataFeedSettings)
    {
        FeedLabel provider = new FeedLabel(dataFeedObject);

        switch (dataFeedSettings.PluginSettingsType)
        {
            case CustomizationKind.Custom:
                dataFeedSettings.CustomPluginSettings.Settings = dataFeedObject.CustomSettings;
                break;

            case CustomizationKind.Simple:
                PluginSettingsWriter simplePluginWrapper = new PluginSettingsWriter(unitOfWorkProvider, provider, false);
                simplePluginWrapper.ReadSettings(dataFeedSettings.SimplePluginSettings.Settings);
                break;
                
            default:
                throw new Exception("Unknown " + dataFeedSettings.PluginSettingsType);
        }
    }

    /// <summary>
    /// Returns one more than the highest priority among records with the same exact feed type,
    /// market and manual flag. For example, existing priorities 1, 2 and 5 give 6, and an empty
    /// group gives 1.
    /// </summary>
    private int ComputeAutomaticPriority(ExactDataFeedType exactDataFeedType, MarketObject marketObject, bool manual)
    {
        var solutions = GetDataFeedObjects().DatabaseModelObjectCollection
            .Where(a => a.ExactDataFeedType == exactDataFeedType &&
                        a.MarketObject == marketObject &&
                        a.IsManual == manual)
            .OrderByDescending(a => a.Priority)
            .ToList();

        if (CollectionHelpers.ListHasItems(solutions))
        {
            return solutions.First().Priority + 1;
        }

        return 1;
    }

    /// <summary>
    /// Groups records that have an active feed by exact feed type, market key and manual flag, then
    /// renumbers each group 1..n in its current priority order. For example, 1, 3, 4 becomes 1, 2,
    /// 3. It does not commit; its callers do.
    /// </summary>
    private void RestorePriorities()
    {
        // The inner join skips records that have no ActiveDataFeed, so those keep their priority.
        foreach (var order in from dataFeedObject in GetDataFeedObjects().DatabaseModelObjectCollection
            join activeDataFeed in ActiveDataFeeds
                on dataFeedObject.TypeSafeDataFeedObjectID equals activeDataFeed.DataFeedObjectID
            group new { dataFeedObject, activeDataFeed } by new {dataFeedObject.ExactDataFeedType, MarketKey = dataFeedObject.MarketObject.TypeSafeMarketObjectID, dataFeedObject.IsManual }
            into g
            select g.OrderBy(a => a.dataFeedObject.Priority))
        {
            var index = 1;
            foreach (var o in order)
            {
                // Only changed values are written, and the ActiveDataFeed settings are updated
                // together with the record so the two stay equal.
                if (o.dataFeedObject.Priority != index)
                {
                    o.dataFeedObject.Priority = index;
                    o.activeDataFeed.DataFeedSettings.CommonSettings.Priority = index;
                }
                ++index;
            }
        }
    }

    /// <summary>
    /// Swaps the feed's priority with the next lower one in its group (same exact type, market and
    /// manual flag). For example, A=1, B=2 and moving B gives B=1, A=2. A lookup failure is logged
    /// and nothing changes.
    /// </summary>
    public void MoveFeedUp(ActiveDataFeed activeDataFeed)
    {
        DataFeedObject dataFeedObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), activeDataFeed.DataFeedObjectID, out dataFeedObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "MoveUpActiveDataFeed", 304);
            return;
        }

        var orderedNonNeighbours = (from o in GetDataFeedObjects().DatabaseModelObjectCollection
            join a in ActiveDataFeeds
                on o.TypeSafeDataFeedObjectID equals a.DataFeedObjectID
            where o.ExactDataFeedType == dataFeedObject.ExactDataFeedType &&
                  o.MarketObject == dataFeedObject.MarketObject &&
                  o.IsManual == dataFeedObject.IsManual
            orderby o.Priority
            select new {dataFeedObject = o, activeDataFeed = a}).ToList();

        for (var i = 0; i < orderedNonNeighbours.Count; i++)
        {
            var dataFeedObject1 = orderedNonNeighbours[i];

            // The i > 0 test leaves the first feed in the group, which is already the highest,
            // unchanged.
            if (i > 0 && dataFeedObject1.dataFeedObject == dataFeedObject)
            {
                // swap priorities and update DataFeedSettings as well
                var neighbour = orderedNonNeighbours[i - 1];

                // The neighbour's priority is saved first because the next line overwrites it.
                var priority1 = neighbour.dataFeedObject.Priority;
                neighbour.dataFeedObject.Priority = dataFeedObject.Priority;
                neighbour.activeDataFeed.DataFeedSettings.CommonSettings.Priority = dataFeedObject.Priority;

                dataFeedObject1.dataFeedObject.Priority = priority1;
                dataFeedObject1.activeDataFeed.DataFeedSettings.CommonSettings.Priority = priority1;

                GetDataFeedObjects().GetUnitOfWorkProvider().CommitChanges();
                return;
            }
        }
    }

    /// <summary>
    /// Mirrors MoveFeedUp: swaps the feed's priority with the next higher value in its group, then
    /// commits.
    /// </summary>
    public void MoveFeedDown(ActiveDataFeed activeDataFeed)
    {
        DataFeedObject dataFeedObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), activeDataFeed.DataFeedObjectID, out dataFeedObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "MoveDownActiveDataFeed", 345);
            return;
        }

        var orderedNeighbours = (from o in GetDataFeedObjects().DatabaseModelObjectCollection
            join a in ActiveDataFeeds
                on o.TypeSafeDataFeedObjectID equals a.DataFeedObjectID
            where o.ExactDataFeedType == dataFeedObject.ExactDataFeedType &&
                  o.MarketObject == dataFeedObject.MarketObject &&
                  o.IsManual == dataFeedObject.IsManual
            orderby o.Priority
            select new {dataFeedObject = o, activeDataFeed = a}).ToList();

        // Stopping at Count - 1 means the last feed never matches, so it stays last and i + 1 is
        // always in range.
        for (var i = 0; i < orderedNeighbours.Count - 1; i++)
        {
            var dataFeedObject1 = orderedNeighbours[i];

            if (dataFeedObject1.dataFeedObject == dataFeedObject)
            {
                // swap priorities and update DataFeedSettings as well
                var neighbour = orderedNeighbours[i + 1];

                var priority1 = neighbour.dataFeedObject.Priority;
                neighbour.dataFeedObject.Priority = dataFeedObject.Priority;
                neighbour.activeDataFeed.DataFeedSettings.CommonSettings.Priority = dataFeedObject.Priority;

                dataFeedObject1.dataFeedObject.Priority = priority1;
                dataFeedObject1.activeDataFeed.DataFeedSettings.CommonSettings.Priority = priority1;

                GetDataFeedObjects().GetUnitOfWorkProvider().CommitChanges();
                return;
            }
        }
    }

    /// <summary>
    /// Resolves the market from the settings, gives the feed the next free priority in its group,
    /// stores a new record, writes the simple plugin settings and adds a matching ActiveDataFeed.
    /// If the market is unknown, it logs and adds nothing.
    /// </summary>
    public void AddDataFeed(DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings)
    {
        MarketObject marketObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), (ModelKey<MarketObject>)dataFeedSettings.CommonSettings.MarketInfo.MarketKey, out marketObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "AddDataFeed", 386);
            return;
        }

        // The computed priority is written back into the caller's settings, so the ActiveDataFeed
        // created below carries the same value as the record.
        dataFeedSettings.CommonSettings.Priority = ComputeAutomaticPriority(dataFeedPluginInfo.ExactDataFeedType, marketObject, dataFeedSettings.CommonSettings.IsManual);

        var dataFeedObject = GetDataFeedObjects().CreateObject<DataFeedObject>();
        dataFeedObject.ExactDataFeedType = dataFeedPluginInfo.ExactDataFeedType;
        dataFeedObject.DataFeedID = dataFeedPluginInfo.ID;
        dataFeedObject.Name = dataFeedPluginInfo.Name;
        dataFeedObject.Version = dataFeedPluginInfo.Version;
        dataFeedObject.Author = dataFeedPluginInfo.Author;

        dataFeedObject.MarketObject = marketObject;
        dataFeedObject.MaxErrors = dataFeedSettings.CommonSettings.MaxErrors;
        dataFeedObject.MaxThreads = dataFeedSettings.CommonSettings.MaxThreads;
        dataFeedObject.UpdateIntervalInSeconds = dataFeedSettings.CommonSettings.UpdateIntervalInSeconds;
        dataFeedObject.IsManual = dataFeedSettings.CommonSettings.IsManual;
        dataFeedObject.ThrottleRequests = dataFeedSettings.CommonSettings.ThrottleRequests;
        dataFeedObject.MaximumNumberOfRequests = dataFeedSettings.CommonSettings.MaximumNumberOfRequests;
        dataFeedObject.ThrottleTimeSpanInSeconds = dataFeedSettings.CommonSettings.ThrottleTimeSpanInSeconds;

        dataFeedObject.Priority = dataFeedSettings.CommonSettings.Priority;
        // The feed object is committed before its plug-in settings are written, since those
        // settings are keyed by a label built from this object.
        GetUnitOfWorkProvider().CommitChanges();

        var customDataFeed = new FeedLabel(dataFeedObject);

        var simplePluginWrapper = new PluginSettingsWriter(GetUnitOfWorkProvider(), customDataFeed, false);
        simplePluginWrapper.AssignSettings(dataFeedSettings.SimplePluginSettings.Settings);
        simplePluginWrapper.GetUnitOfWorkProvider().CommitChanges();

        // The ActiveDataFeed wraps the caller's settings object, together with the ID of the
        // record just committed.
        ActiveDataFeed activeDataFeed = new ActiveDataFeed(dataFeedObject.TypeSafeDataFeedObjectID, dataFeedPluginInfo, dataFeedSettings);
        ActiveDataFeeds.Add(activeDataFeed);
    }

    /// <summary>
    /// Rewrites the record from the ActiveDataFeed's plugin info and common settings, renumbers
    /// priorities, stores the simple settings and commits. If the feed or its market cannot be
    /// found, it logs and returns before changing anything.
    /// </summary>
    public void UpdateDataFeed(ActiveDataFeed activeDataFeed)
    {
        DataFeedObject dataFeedObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), activeDataFeed.DataFeedObjectID, out dataFeedObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "UpdateDataFeed", 438);
            return;
        }

        MarketObject marketObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), (ModelKey<MarketObject>)activeDataFeed.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, out marketObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "UpdateDataFeed", 445);
            return;
        }

        dataFeedObject.ExactDataFeedType = activeDataFeed.DataFeedPluginInfo.ExactDataFeedType;
        dataFeedObject.DataFeedID = activeDataFeed.DataFeedPluginInfo.ID;
        dataFeedObject.Name = activeDataFeed.DataFeedPluginInfo.Name;
        dataFeedObject.Version = activeDataFeed.DataFeedPluginInfo.Version;
        dataFeedObject.Author = activeDataFeed.DataFeedPluginInfo.Author;

        dataFeedObject.MarketObject = marketObject;
        dataFeedObject.MaxErrors = activeDataFeed.DataFeedSettings.CommonSettings.MaxErrors;
        dataFeedObject.MaxThreads = activeDataFeed.DataFeedSettings.CommonSettings.MaxThreads;
        dataFeedObject.UpdateIntervalInSeconds = activeDataFeed.DataFeedSettings.CommonSettings.UpdateIntervalInSeconds;
        dataFeedObject.IsManual = activeDataFeed.DataFeedSettings.CommonSettings.IsManual;
        dataFeedObject.ThrottleRequests = activeDataFeed.DataFeedSettings.CommonSettings.ThrottleRequests;
        dataFeedObject.MaximumNumberOfRequests = activeDataFeed.DataFeedSettings.CommonSettings.MaximumNumberOfRequests;
        dataFeedObject.ThrottleTimeSpanInSeconds = activeDataFeed.DataFeedSettings.CommonSettings.ThrottleTimeSpanInSeconds;

        // If the market or manual flag changed, the record moves into another group but keeps its
        // old priority. Renumbering makes each group contiguous again, and ties keep their
        // collection order because OrderBy is stable.
        RestorePriorities();

        var customDataFeed = new FeedLabel(dataFeedObject);

        var simplePluginWrapper = new PluginSettingsWriter(GetUnitOfWorkProvider(), customDataFeed, false);
        simplePluginWrapper.AssignSettings(activeDataFeed.DataFeedSettings.SimplePluginSettings.Settings);

        // Other listeners of ReloadDataFeeds are told to refresh before the context commits.
        MarkForRefresh(ReloadRequestType.ReloadDataFeeds);
        GetUnitOfWorkProvider().CommitChanges();
    }

    /// <summary>
    /// Deletes the record, renumbers the groups, deletes the feed's simple plugin settings and
    /// commits, then removes the ActiveDataFeed from the list.
    /// </summary>
    public void RemoveDataFeed(ActiveDataFeed activeDataFeed)
    {
        DataFeedObject dataFeedObject;
        if (!LazyDataContext.TryGetObject(GetUnitOfWorkProvider().GetUnitOfWork(), activeDataFeed.DataFeedObjectID, out dataFeedObject))
        {
            GetLogWriter().LogError("Unknown objectID!", "DataFeedController", "DeleteActiveDataFeed", 490);
            return;
        }
        
        GetDataFeedObjects().DeleteItem(dataFeedObject);

        // Renumbering runs after the delete, and the commit below saves it together with the
        // deletion and the removed settings.
        RestorePriorities();

        var customDataFeed = new FeedLabel(dataFeedObject);

        var simplePluginWrapper = new PluginSettingsWriter(GetUnitOfWorkProvider(), customDataFeed, false);
        simplePluginWrapper.Delete();

        GetDataFeedObjects().GetUnitOfWorkProvider().CommitChanges();

        // The list entry is removed only after the commit, so a failure above leaves the list
        // unchanged.
        ActiveDataFeeds.Remove(activeDataFeed);
    }

    /// <summary>
    /// Reloads only what has already been built; HasValue stops a change notification from forcing
    /// the first query or reflection scan.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (dataFeedObjects.HasValue())
        {
            GetDataFeedObjects().Refresh();
        }

        if (activeDataFeeds.HasValue())
        {
            // Clearing and refilling in place keeps the same ObservableList instance for anything
            // bound to it.
            ActiveDataFeeds.Clear();
            ReloadDataFeeds(ActiveDataFeeds);
        }

        // Changed is raised even when nothing had been built yet.
        RaiseChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Builds the plugin lookup, and with it the plugin list, on first call.
    /// </summary>
    public Dictionary<string, DataFeedPluginInfo> GetPluginInfosById()
    {
        return dataFeedPluginInfoDictionary.Value;
    }

    public ObservableList<DataFeedPluginInfo> DataFeedPluginInfos
    {
        get { return dataFeedPluginInfos.Value; }
    }

    public ObservableList<DataFeedPluginInfo> GetHistoricalPluginInfos()
    {
        return historicalPluginInfos.Value;
    }

    public ObservableList<ActiveDataFeed> ActiveDataFeeds
    {
        get { return activeDataFeeds.Value; }
    }

    private sealed partial class DataFeedObjectLoader
    {
        /// <summary>
        /// The owner sets these three fields before LoadObjects runs; the query, the factory and
        /// the refresh binding all use them.
        /// </summary>
        public UserObject User;
        public IUnitOfWorkProvider Session;
        public DataFeedManager2 Owner;

        /// <summary>
        /// Filters records by the user's Oid; the unit of work argument is not used.
        /// </summary>
        private CriteriaOperator GetCriteria(UnitOfWork unitOfWork) =>
            new BinaryOperator("UserObject.Oid", User.Oid);

        /// <summary>
        /// Queries the user's records, registers a factory so new DataFeedObjects are created
        /// through CreateDataFeedObject, and binds the repository to ReloadDataFeeds refresh
        /// requests on the owner.
        /// </summary>
        internal IObjectRepository<DataFeedObject> LoadObjects()
        {
            var factory = new ModelObjectFactory<DataFeedObject>(CreateDataFeedObject);
            Func<UnitOfWork, CriteriaOperator> criteria = GetCriteria;

            var source = Session.GetObjectsByCriteria<DataFeedObject>(criteria);
            source.AddMapping(typeof(DataFeedObject), factory);
            Owner.BindRefresh(source, new[] { ReloadRequestType.ReloadDataFeeds });
            return source;
        }

        /// <summary>
        /// Each new record is linked to the user's object as loaded in the same unit of work, so
        /// the reference belongs to the session that creates the record.
        /// </summary>
        internal DataFeedObject CreateDataFeedObject(UnitOfWork unitOfWork, object[] criteria)
        {
            var result = new DataFeedObject(unitOfWork);
            result.UserObject = DataSourceBase.GetModelObject<UserObject>(unitOfWork, User);

            return result;
        }
    }
}
