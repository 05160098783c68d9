/*
 * Holds trade group business models that the business model cache creates from database trade
 * group objects. The filter methods narrow them by id, name or status by adding predicates through
 * the base AddFilter. The membership and sharing checks compare type-safe ids over BusinessModels.
 */
using System.Linq;
using System.Collections.Generic;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class TradeGroupSelector : BusinessModelCollection<TradeGroup>
{
    /// <summary>
    /// Starts with every trade group of the session's user.
    /// </summary>
    public TradeGroupSelector(IBusinessModelState businessModelState)
        : this(businessModelState, businessModelState.Session.GetTradeGroupRepository().GetGroups().DatabaseModelObjectCollection)
    {
    }

    public TradeGroupSelector(IBusinessModelState businessModelState, IEnumerable<TradeGroupObject> tradeGroupObjects)
        : base(businessModelState)
    {
        // Each database object becomes a business model through the cache's GetOrCreateTradeGroup,
        // passing the same state along.
        AddRange(tradeGroupObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateTradeGroup(businessModelState, a)));
    }

    /// <summary>
    /// Linear scan that stops at the first matching id; an empty collection gives false.
    /// </summary>
    public bool HasTradeGroupObject(ModelKey<TradeGroupObject> tradeGroupObject)
    {
        foreach (var tradeGroup in BusinessModels)
        {
            if (tradeGroup.TradeGroupObject.TypeSafeTradeGroupObjectID == tradeGroupObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one id appears in both selectors; if either is empty the intersection is
    /// empty and the result is false.
    /// </summary>
    public bool SharesTradeGroupObjects(TradeGroupSelector filterObject)
    {
        var ids = BusinessModels.Select(so => so.TradeGroupObject.TypeSafeTradeGroupObjectID);
        var filters = filterObject.BusinessModels.Select(bid => bid.TradeGroupObject.TypeSafeTradeGroupObjectID);

        return ids.Intersect(filters).Any();
    }

    public void FilterByTradeGroupObjects(ModelKey<TradeGroupObject>[] filters)
    {
        AddFilter(so => filters.Contains(so.TradeGroupObject.TypeSafeTradeGroupObjectID));
    }

    public void FilterByNames(string[] names)
    {
        // Enumerable.Contains uses the default string comparer, so names must match exactly,
        // including case.
        AddFilter(so => names.Contains(so.Name));
    }

    public void SelectOpenTradeGroups()
    {
        SelectByStatus(TradeGroupStatusType.Open);
    }

    public void SelectClosedTradeGroups()
    {
        SelectByStatus(TradeGroupStatusType.Closed);
    }

    public void SelectByStatus(TradeGroupStatusType status)
    {
        AddFilter(so => so.Status == status);
    }
}
