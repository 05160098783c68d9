/*
 * Extension methods for lists: reverse enumeration by index, appending a sequence, and syncing a
 * list to a target set of model objects matched by Oid.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;

public static class ListExtensions
{
    public static IEnumerable<T> ToSnapshotEnumerable<T>(this IList<T> list)
    {
        // Walking from the last index down means that removing the item just yielded leaves the
        // lower, unvisited indices in place.
        for (int i = list.Count - 1; i >= 0; --i)
        {
            yield return list[i];
        }
    }

    public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            list.Add(item);
        }
    }

    public static void SyncByOid<T>(this IList<T> list, IEnumerable<T> items) where T : ModelObjectBase
    {
        // ToDictionary throws ArgumentException if either input holds two objects with the same
        // Oid.
        Dictionary<long, T> itemsByOid = items.ToDictionary(x => x.Oid);
        Dictionary<long, T> currentByOid = list.ToDictionary(x => x.Oid);

        // The loop runs over the dictionary, not the list, so removals don't disturb it. Objects
        // whose Oid is in both sets stay as the list's existing instances and are not replaced.
        foreach (KeyValuePair<long, T> pair in currentByOid)
        {
            if (!itemsByOid.ContainsKey(pair.Key))
            {
                list.Remove(pair.Value);
            }
        }

        foreach (KeyValuePair<long, T> pair in itemsByOid)
        {
            if (!currentByOid.ContainsKey(pair.Key))
            {
                list.Add(pair.Value);
            }
        }
    }
}
