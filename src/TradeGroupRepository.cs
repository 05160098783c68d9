/*
 * Builds one user's trade group repository plus two filtered views of its loaded collection, split
 * by Open and Closed status. All three are deferred: the constructor only wires factories, and the
 * database query runs when GetGroups or either view is first read. The views call GetGroups, so
 * reading a view also loads the repository. OnRelevantChange refreshes the repository only if it
 * was already loaded, then raises Changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Data source for TradeGroupObjects. Provides the repository of a user's TradeGroupObjects
/// and filtered views of the open and closed TradeGroupObjects.
/// </summary>
public sealed class TradeGroupRepository : DataSourceBase
{
    #region Fields

    private readonly DeferredValue<IObjectRepository<TradeGroupObject>> _groups;

    private readonly DeferredValue<FilteredView<TradeGroupObject>> _activeTradeGroupObjects;
    private readonly DeferredValue<FilteredView<TradeGroupObject>> _inactiveTradeGroupObjects;

    #endregion Fields

    #region Constructor

    public TradeGroupRepository(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject user) : base(unitOfWorkProvider, subscribeToMessages)
    {
        // The view factories call GetGroups inside their lambdas rather than taking a loaded
        // value, so they can be set up before the repository exists.
        this._groups = this.CreateGroupsLazy(unitOfWorkProvider, user);
        this._activeTradeGroupObjects = this.CreateActiveTradeGroupObjects();
        this._inactiveTradeGroupObjects = this.CreateInactiveTradeGroupObjects();

        // Registers for the same ReloadTradeGroups request type that BindRefresh later ties to the
        // loaded repository.
        RegisterWeakListener(Views.ReloadRequestType.ReloadTradeGroups);
    }

    /// <summary>
    /// The new group's UserObject comes from GetModelObject for the unit of work doing the
    /// creating; the passed user instance is not assigned directly.
    /// </summary>
    private static ModelObjectFactory<TradeGroupObject> CreateGroupFactory(UserObject user) => new ModelObjectFactory<TradeGroupObject>((uow, objs) =>
    {
        return new TradeGroupObject(uow) { UserObject = GetModelObject(uow, user) };
    });

    private DeferredValue<IObjectRepository<TradeGroupObject>> CreateGroupsLazy(IUnitOfWorkProvider unitOfWorkProvider, UserObject user)
    {
        return new DeferredValue<IObjectRepository<TradeGroupObject>>(() =>
        {
            // The unit of work argument is ignored; the filter matches groups whose UserObject.Oid
            // equals the Oid of the user captured at construction.
            Func<UnitOfWork, CriteriaOperator> criteriaOperatorMethodDelegate = unitOfWork => new BinaryOperator("UserObject.Oid", user.Oid);

            var groups = unitOfWorkProvider.GetObjectsByCriteria<TradeGroupObject>(criteriaOperatorMethodDelegate);

            // Maps the TradeGroupObject type to the user-bound factory above, so groups created
            // through this repository get their owner set.
            groups.AddMapping(typeof(TradeGroupObject), CreateGroupFactory(user));

            BindRefresh(groups, new[] { Views.ReloadRequestType.ReloadTradeGroups });
            return groups;
        });
    }

    private DeferredValue<FilteredView<TradeGroupObject>> CreateActiveTradeGroupObjects()
    {
        return new DeferredValue<FilteredView<TradeGroupObject>>(() =>
        {
            // A group whose status is neither Open nor Closed shows up in neither this view nor
            // the inactive one.
            return new FilteredView<TradeGroupObject>(x => x.Status == TradeGroupStatusType.Open, GetGroups().DatabaseModelObjectCollection);
        });
    }

    private DeferredValue<FilteredView<TradeGroupObject>> CreateInactiveTradeGroupObjects()
    {
        return new DeferredValue<FilteredView<TradeGroupObject>>(() =>
        {
            return new FilteredView<TradeGroupObject>(x => x.Status == TradeGroupStatusType.Closed, GetGroups().DatabaseModelObjectCollection);
        });
    }

    #endregion Constructor

    #region PublicMethods

    public IObjectRepository<TradeGroupObject> GetGroups() => _groups.Value;
    public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects => _activeTradeGroupObjects.Value.GetFiltered();
    public SortableBindingList<TradeGroupObject> InactiveTradeGroupObjects => _inactiveTradeGroupObjects.Value.GetFiltered();

    /// <summary>
    /// Each of these helpers goes through GetGroups, so calling any of them triggers the initial
    /// load if it has not happened yet.
    /// </summary>
    public IModelHolder<TradeGroupObject> GetTradeGroupObjectSet() => GetUnitOfWorkProvider().GetObjectSet<TradeGroupObject>(GetGroups());
    public IObjectCollection<TradeGroupObject, TradeGroupObject> GetChildTradeGroupCollection(TradeGroupObject dataObject) => GetUnitOfWorkProvider().GetChildCollection<TradeGroupObject, TradeGroupObject>(GetGroups(), dataObject);
    public IModelCollection<TradeGroupObject, TradeGroupObject> GetNestedTradeGroupCollection(TradeGroupObject dataObject) => GetUnitOfWorkProvider().GetNestedCollection<TradeGroupObject, TradeGroupObject>(GetGroups(), dataObject);


    public static ChangeLogWriter<TradeGroupObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<TradeGroupObject> items) =>
       new ChangeLogWriter<TradeGroupObject>(userObject, false, "TradeGroup deletion", items);

    /// <summary>
    /// Queries the TradeGroupObjects of a user with the given name, ordered by creation time.
    /// </summary>
    public static IEnumerable<TradeGroupObject> QueryGroupsByUser(UnitOfWork unitOfWork, bool inTransaction, ModelKey<UserObject> user, string name)
        => new XPQuery<TradeGroupObject>(unitOfWork, inTransaction).Where(x => x.UserObject.Oid == user.Oid && x.Name == name).OrderBy(x => x.CreatedAt);

    /// <summary>
    /// The query sorts by CreatedAt ascending, so the earliest-created match is returned; with no
    /// match, FirstOrDefault yields null and the method returns false.
    /// </summary>
    public static bool TryGetFirstGroup(UnitOfWork unitOfWork, bool inTransaction, ModelKey<UserObject> user, string name, out TradeGroupObject result)
    {
        var possibleResults = QueryGroupsByUser(unitOfWork, inTransaction, user, name);
        result = possibleResults.FirstOrDefault();

        return result != null;
    }

    #endregion PublicMethods

    #region Overrides

    public override void OnRelevantChange()
    {
        // Checking HasValue avoids forcing the database query just to refresh a
        // collection never loaded.
        if (_groups.HasValue())
        {
            GetGroups().Refresh();
        }

        // Changed is raised even when the repository was never loaded, so listeners hear about
        // every relevant change.
        RaiseChanged(this, EventArgs.Empty);
    }

    #endregion Overrides
}
