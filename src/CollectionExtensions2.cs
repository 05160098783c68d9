/*
 * Small string and list helpers: a range-clamped substring, a bounds-safe character read, and list
 * pop and append.
 */
using System;
using System.Collections.Generic;

static class CollectionExtensions2
{
    /// <summary>
    /// Only the end is clamped: "abcdef".Slice(2, 10) gives "cdef". A startIndex past the end still
    /// throws.
    /// </summary>
    public static string Slice(this string value, int startIndex, int endIndex)
    {
        return value.Substring(startIndex, Math.Min(value.Length, endIndex) - startIndex);
    }
    /// <summary>
    /// Returns '\0' for any out-of-range index, including every index of an empty string.
    /// </summary>
    public static char CharAtOrDefault(this string value, int indexValue)
    {
        if (indexValue < 0)
            return '\0';
        if (indexValue > value.Length - 1)
            return '\0';
        return value[indexValue];
    }

    /// <summary>
    /// Removes from the end, so no elements shift; an empty list makes the index -1 and the indexer
    /// throws.
    /// </summary>
    public static T PopLast<T>(this List<T> values)
    {
        int endIndex = values.Count - 1;
        T result = values[endIndex];
        values.RemoveAt(endIndex);
        return result;
    }

    public static void AppendItem<T>(this List<T> values, T item)
    {
        values.Add(item);
    }
}
