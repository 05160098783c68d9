/*
 * Holds view models for the session's watch lists, each fetched through the business model cache,
 * and narrows them by adding predicates to the base collection.
 */
using PortfolioManager.DatabaseModel;
using System;
using PortfolioManager.BusinessModel;
using System.Linq;

public sealed class WatchListFilter : BusinessModelCollection<WatchListViewModel>
{
    /// <summary>
    /// Starts with every watch list of the session.
    /// </summary>
    public WatchListFilter(IBusinessModelState businessModelState)
        : base(businessModelState)
    {
        AddRange(businessModelState.Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection
            .Select(a => businessModelState.BusinessModelCache.GetOrCreateWatchList(businessModelState, a)));
    }

    public void FilterByWatchListObjects(ModelKey<WatchListObject>[] watchListObjects)
    {
        // The lambda captures the array itself, so later changes to it alter the filter, and a
        // null array throws when the predicate runs.
        Func<WatchListViewModel, bool> where = model => watchListObjects.Contains(model.WatchListObject.TypeSafeWatchListObjectID);
        this.AddFilter(where);
    }

    public void FilterByNames(string[] names)
    {
        Func<WatchListViewModel, bool> where = model => names.Contains(model.Name);
        this.AddFilter(where);
    }
}
