/*
 * Supplies a read-only list of untyped items each time it is asked.
 */
using System.Collections.Generic;

public interface IItemsSource
{
    IReadOnlyList<object> GetItems();
}
