using PortfolioManager.DatabaseModel;
using System;
using System.Linq;

/// <summary>
/// Each call adds one more predicate, so a model must pass every filter added so far.
/// </summary>
public sealed class WatchListFilter : BusinessModelCollection<WatchListViewModel>
{
    public void FilterByWatchListObjects(ModelKey<WatchListObject>[] watchListObjects)
    {
        // The array is captured by reference; changing its contents later changes what the filter
        // accepts.
        Func<WatchListViewModel, bool> where = model => watchListObjects.Contains(model.WatchListObject.TypeSafeWatchListObjectID);
        this.AddFilter(where);
    }

    public void FilterByNames(string[] names)
    {
        // Name matching uses default string equality, so it is case-sensitive.
        Func<WatchListViewModel, bool> where = model => names.Contains(model.Name);
        this.AddFilter(where);
    }
}
