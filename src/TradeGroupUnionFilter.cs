using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System;
using System.Linq;

/// <summary>
/// Represents a "collection" of <see cref="TradeGroupUnion"/>s...
/// </summary>
/// <remarks>Defines some methods that allow you to filter out trade group unions defined by criteria
///     etc.</remarks>
public sealed class TradeGroupUnionFilter : BusinessModelCollection<PortfolioManager.BusinessModel.TradeGroupUnion>
{
    /// <summary>
    /// Starts with every trade group union of the session's user.
    /// </summary>
    public TradeGroupUnionFilter(IBusinessModelState businessModelState)
        : base(businessModelState)
    {
        AddRange(businessModelState.Session.GetTradeGroupUnionCatalog().GetAllUnions().DatabaseModelObjectCollection
            .Select(a => businessModelState.BusinessModelCache.GetOrCreateTradeGroupUnion(businessModelState, a)));
    }

    #region Conatins
    /// <summary>
    /// Determines whether or not a trade group union with the specified object id is held by this collection.
    /// </summary>
    public bool ContainsObjectId(ModelKey<PortfolioManager.DatabaseModel.TradeGroupUnionObject> objectId)
    {
        // This is a linear scan over the held business models, comparing typed object ids.
        foreach (TradeGroupUnion item in this.BusinessModels)
        {
            if (item.TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID == objectId)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Filtering methods
    public void FilterByObjectIds(ModelKey<PortfolioManager.DatabaseModel.TradeGroupUnionObject>[] objectIds)
    {
        // Each call adds another filter; whether it narrows the existing filters or replaces them
        // depends on AddFilter.
        this.AddFilter(i => objectIds.Contains(i.TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID));
    }

    public void FilterByNames(string[] names)
    {
        // The match is exact and case-sensitive, because string comparison uses the default
        // equality.
        this.AddFilter(i => names.Contains(i.Name));
    }

    public void FilterOpen()
    {
        this.FilterByStatus(PortfolioManager.DatabaseModel.TradeGroupUnionStatusType.Open);
    }

    public void FilterClosed()
    {
        this.FilterByStatus(PortfolioManager.DatabaseModel.TradeGroupUnionStatusType.Closed);
    }

    public void FilterByStatus(PortfolioManager.DatabaseModel.TradeGroupUnionStatusType tradeGroupUnionStatusType)
    {
        this.AddFilter(i => i.Status == tradeGroupUnionStatusType);
    }
    #endregion
}
