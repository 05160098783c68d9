using System;
using System.Collections.Generic;

public static class BinarySearchHelper
{
    public static int BinarySearchList<TItem>(IList<TItem> items, Func<TItem, int> comparer)
    {
        // The value and target are unused here. The comparer receives only the list item, so it
        // must return the sign of item relative to the sought key. Indexes stay below items.Count,
        // so Convert.ToInt32 does not overflow.
        return (int)BinarySearchRange<TItem>(default(TItem), 0L, items.Count, true, false, index => items[Convert.ToInt32(index)], (item, target) => comparer(item));
    }

    /// <summary>
    /// Binary search over the index range [start, start + length). The range must be sorted
    /// ascending by compare, or descending when descending is true. It returns the index of a
    /// match, or the bitwise complement of the insertion point when there is no match. Example: for
    /// items {10, 20, 30} with value 25 and no match, start ends at 2, so the result is ~2 = -3.
    /// </summary>
    public static long BinarySearchRange<T>(T value, long start, long length, bool returnAnyMatch, bool descending, Func<long, T> getItem, Func<T, T, int> compare)
    {
        if (length < 0L)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997605583), length, StringResolver.GetString(-997605590));
        }
        if (start < 0L)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997605606), start, StringResolver.GetString(-997605609));
        }
        // end is inclusive. With length 0, end is start - 1, so the loop never runs and the result
        // is ~start.
        long end = start + length - 1L;
        while (start <= end)
        {
            // This takes the midpoint as an offset from start rather than as (start + end) / 2, so
            // the sum cannot overflow near long.MaxValue. Example: start 4, end 9 gives 4 + (5 >>
            // 1) = 6.
            long middle = start + ((end - start) >> 1);
            T item = getItem(middle);
            int result = compare(item, value);
            if (descending)
            {
                // Negating the result lets the same narrowing steps serve a range sorted in
                // descending order.
                result = -result;
            }
            if (result == 0)
            {
                if (returnAnyMatch)
                {
                    return middle;
                }
                // When returnAnyMatch is false, the search keeps narrowing toward the first match.
                // Once start has reached the matching middle, nothing smaller is left to check.
                if (start == middle)
                {
                    return middle;
                }
                // end keeps the match (middle, not middle - 1) so the first matching index stays
                // inside the range. The start == middle check above ends the loop when only that
                // index is left.
                end = middle;
            }
            else if (result < 0)
            {
                start = middle + 1L;
            }
            else
            {
                end = middle - 1L;
            }
        }
        // The complement is always negative for start >= 0, which tells "not found" apart from
        // every valid index. ~result gives back the insertion point.
        return ~start;
    }
}
