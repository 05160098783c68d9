/*
 * Keeps a user-chosen sequence of orderable model objects. One method computes the Order value for
 * a new item, and two swap an item's Order with that of its neighbour in the repository
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;

public sealed class OrderingHelper
{
    public static int GetNextOrder<T>(IList<T> model)
        where T : ModelObjectBase, IOrderable
    {
        // Starting from 0 makes an empty list yield 1 and ignores negative orders; for example,
        // orders 3, 7 and 5 give 8.
        int nextOrder = 0;
        foreach (var item in model)
        {
            nextOrder = Math.Max(nextOrder, item.Order);
        }

        return nextOrder + 1;
    }

    public static void MoveUp<T>(IObjectRepository<T> domainObjectList, T selectedItem)
        where T : ModelObjectBase, IOrderable
    {
        int oldOrder;
        int selectedItemIndex = domainObjectList.DatabaseModelObjectCollection.IndexOf(selectedItem);
        // IndexOf gives -1 for an absent item and 0 for the first item, and both fail this test,
        // so nothing changes.
        if (selectedItemIndex > 0)
        {
            // The neighbour is picked by collection position and only the Order values are
            // exchanged, so the move matches the displayed order only while the collection is kept
            // sorted by Order.
            T itemBefore = domainObjectList.DatabaseModelObjectCollection[selectedItemIndex - 1];
            oldOrder = itemBefore.Order;
            itemBefore.Order = selectedItem.Order;
            selectedItem.Order = oldOrder;
        }
    }

    public static void MoveDown<T>(IObjectRepository<T> domainObjectList, T selectedItem)
        where T : ModelObjectBase, IOrderable
    {
        int oldOrder;
        int selectedItemIndex = domainObjectList.DatabaseModelObjectCollection.IndexOf(selectedItem);
        int lastStandardItemIndex = domainObjectList.DatabaseModelObjectCollection.Count - 1;
        // The last item has no successor, so moving it down does nothing.
        if (selectedItemIndex < lastStandardItemIndex)
        {
            T itemAfter = domainObjectList.DatabaseModelObjectCollection[selectedItemIndex + 1];
            oldOrder = itemAfter.Order;
            itemAfter.Order = selectedItem.Order;
            selectedItem.Order = oldOrder;
        }
    }
}
