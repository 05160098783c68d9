/*
 * Small helpers for arrays, lists and StringBuilder. Each collection helper throws
 * ArgumentNullException on a null argument. The first-element helpers return the element type's
 * default for an empty collection. AppendSubstring appends the tail of a string starting at an
 * index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class CollectionHelpers
{
    internal static T ArrayFirstOrDefault<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }
        if (array.Length == 0)
        {
            return default(T);
        }
        return array[0];
    }

    internal static bool ListHasItems<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }
        return list.Count != 0;
    }

    internal static bool ArrayHasItems<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }
        return array.Length != 0;
    }

    internal static T ListFirstOrDefault<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }
        if (list.Count <= 0)
        {
            return default(T);
        }
        return list[0];
    }

    internal static StringBuilder AppendSubstring(StringBuilder builder, string text, int startIndex)
    {
        // This appends from startIndex to the end of the string. For text "abcdef" and startIndex
        // 2, it appends "cdef".
        return builder.Append(text, startIndex, text.Length - startIndex);
    }
}
