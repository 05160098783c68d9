using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// sorts a non-generic list in place
/// </summary>
public static class ListSorter
{
    public static void SortList<TItem>(IList list, Comparison<TItem> comparison)
    {
        // items that are not TItem make the comparer throw during the sort
        IComparer comparer = Comparer<TItem>.Create(comparison);
        // the adapter sorts the given list itself instead of a copy
        ArrayList.Adapter(list).Sort(comparer);
    }
}
