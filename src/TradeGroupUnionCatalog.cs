/*
 * Exposes the trade group unions owned by one user. A deferred repository is filtered on
 * UserObject.Oid, and two deferred views over its collection split the unions into Open and Closed
 * status. The views reach the repository through GetAllUnions when they are first built. The
 * repository is bound to ReloadTradeGroupUnions requests, and the catalog also registers a weak
 * listener for that request type. Static helpers look up unions by owner and name straight from a
 * unit of work, oldest first, and build a change-log writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using Views;

public sealed class TradeGroupUnionCatalog : DataSourceBase
{
    /// <summary>
    /// Open-status view over the repository's collection; building it also builds the repository.
    /// </summary>
    readonly DeferredValue<FilteredView<TradeGroupUnionObject>> _activeTradeGroupUnionObjectsLazy;
    /// <summary>
    /// Closed-status view over the same collection as the open view.
    /// </summary>
    readonly DeferredValue<FilteredView<TradeGroupUnionObject>> _inactiveTradeGroupUnionObjectsLazy;
    readonly DeferredValue<IObjectRepository<TradeGroupUnionObject>> _tradeGroupUnionObjectsLazy;

    public TradeGroupUnionCatalog(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject) : base(unitOfWorkProvider, subscribeToMessages)
    {
        // The repository holder is assigned before the view holders, whose delegates read it
        // through GetAllUnions.
        _tradeGroupUnionObjectsLazy = _getTradeGroupUnionObjects(unitOfWorkProvider, userObject);
        _activeTradeGroupUnionObjectsLazy = _getActiveTradeGroupUnionLazy();
        _inactiveTradeGroupUnionObjectsLazy = _getInactiveTradeGroupUnionLazy();
        RegisterWeakListener(ReloadRequestType.ReloadTradeGroupUnions);
    }

    static ModelObjectFactory<TradeGroupUnionObject> _createTradeGroupUnionFactory(UserObject userObject)
    {
        // New unions are attached to the user as fetched through GetModelObject for the creating
        // unit of work, so they pass the repository's owner filter.
        return new ModelObjectFactory<TradeGroupUnionObject>((unitOfWork, objects) =>
        new TradeGroupUnionObject(unitOfWork)
        {
            UserObject = GetModelObject<UserObject>(unitOfWork, userObject)
        });
    }

    /// <summary>
    /// Not static, unlike the parameter version, because the delegate calls the instance method
    /// BindRefresh.
    /// </summary>
    DeferredValue<IObjectRepository<TradeGroupUnionObject>> _getTradeGroupUnionObjects(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        return new DeferredValue<IObjectRepository<TradeGroupUnionObject>>(() =>
        {
            // The criteria restricts the repository to unions owned by this user.
            Func<UnitOfWork, CriteriaOperator> criteriaOperatorFunc = unitOfWork => CriteriaOperator.Parse("UserObject.Oid = ?", userObject.Oid);

            var tradeGroupUnionObjects = unitOfWorkProvider.GetObjectsByCriteria<TradeGroupUnionObject>(criteriaOperatorFunc);
            tradeGroupUnionObjects.AddMapping(typeof(TradeGroupUnionObject), _createTradeGroupUnionFactory(userObject));
            // Ties this repository to ReloadTradeGroupUnions, the same request type the
            // constructor registers for.
            BindRefresh(tradeGroupUnionObjects, new[] { ReloadRequestType.ReloadTradeGroupUnions });

            return tradeGroupUnionObjects;
        });
    }

    /// <summary>
    /// Each read calls GetFiltered again; the first read also builds the view and, through
    /// GetAllUnions, the repository.
    /// </summary>
    public SortableBindingList<TradeGroupUnionObject> ActiveTradeGroupUnionObjects => _activeTradeGroupUnionObjectsLazy.Value.GetFiltered();

    public SortableBindingList<TradeGroupUnionObject> InactiveTradeGroupUnionObjects => _inactiveTradeGroupUnionObjectsLazy.Value.GetFiltered();

    public IObjectRepository<TradeGroupUnionObject> GetAllUnions()
    {
        return _tradeGroupUnionObjectsLazy.Value;
    }

    DeferredValue<FilteredView<TradeGroupUnionObject>> _getActiveTradeGroupUnionLazy()
    {
        return new DeferredValue<FilteredView<TradeGroupUnionObject>>(() =>
        {
            // A union is kept here only when Status equals Open; the inactive view keeps only
            // Closed, so a union with any other status value appears in neither list.
            return new FilteredView<TradeGroupUnionObject>(tradeGroupUnion => tradeGroupUnion.Status == TradeGroupUnionStatusType.Open, GetAllUnions().DatabaseModelObjectCollection);
        });
    }
    
    DeferredValue<FilteredView<TradeGroupUnionObject>> _getInactiveTradeGroupUnionLazy()
    {
        return new DeferredValue<FilteredView<TradeGroupUnionObject>>(() =>
        {
            return new FilteredView<TradeGroupUnionObject>(tradeGroupUnion => tradeGroupUnion.Status == TradeGroupUnionStatusType.Closed, GetAllUnions().DatabaseModelObjectCollection);
        });
    }

    public IModelHolder<TradeGroupUnionObject> GetUnionObjectSet()
    {
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetObjectSet(GetAllUnions());
    }

    public IModelCollection<TradeGroupUnionObject, TradeGroupUnionObject> GetNestedUnionCollection(TradeGroupUnionObject tradeGroupUnionObject)
    {
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetNestedCollection(GetAllUnions(), tradeGroupUnionObject);
    }

    public IObjectCollection<TradeGroupUnionObject, TradeGroupUnionObject> GetChildUnionCollection(TradeGroupUnionObject tradeGroupUnionObject)
    {
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetChildCollection(GetAllUnions(), tradeGroupUnionObject);
    }

    public static ChangeLogWriter<TradeGroupUnionObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<TradeGroupUnionObject> viewable)
    {
        // Static, so a writer for a user can be built without a catalog instance; the message
        // string is handed to the writer unchanged.
        return new ChangeLogWriter<TradeGroupUnionObject>(userObject, false, "TradeGroupUnion already exists", viewable);
    }

    public static IEnumerable<TradeGroupUnionObject> QueryUnionsByOwnerAndName(UnitOfWork unitOfWork, bool inTransaction, ModelKey<UserObject> userObject, string name)
    {
        // The XPQuery filters on both the owner Oid and an exact name match and orders by
        // CreatedAt, so the oldest match comes first; it runs against the given unit of work with
        // the inTransaction flag.
        return new XPQuery<TradeGroupUnionObject>(unitOfWork, inTransaction)
               .Where(tradeGroupUnion => tradeGroupUnion.UserObject.Oid == userObject.Oid && tradeGroupUnion.Name == name)
               .OrderBy(tradeGroupUnion => tradeGroupUnion.CreatedAt);
    }

    public static bool TryGetUnionByOwnerAndName(UnitOfWork unitOfWork, bool inTransaction, ModelKey<UserObject> userObject, string name, out TradeGroupUnionObject tradeUnionObject)
    {
        var tradeGroupUnionObjects = QueryUnionsByOwnerAndName(unitOfWork, inTransaction, userObject, name);

        // With several unions of the same owner and name, the earliest CreatedAt wins; with none,
        // the out value is null and the method returns false.
        tradeUnionObject = tradeGroupUnionObjects.FirstOrDefault();

        return tradeUnionObject != null;
    }

    public override void OnRelevantChange()
    {
        // The check avoids loading the repository just to refresh it when nothing has read
        // it yet.
        if (_tradeGroupUnionObjectsLazy.HasValue())
            GetAllUnions().Refresh();

        // Listeners are notified even when the repository was never loaded and so was not
        // refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }
}
