/*
 * Generic numeric helpers. The two InvokeOrFallback overloads run a delegate and return the given
 * fallback if it throws OverflowException or DivideByZeroException; any other exception
 * propagates. Min and Max pick the extreme element of an array, or of two values, using
 * Comparer<T>.Default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

public sealed class MathHelpers
{

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T? InvokeOrFallback<T>(Func<T?> func, T? defaultValueOnException)
      where T : struct
    {
        // For example, a checked int addition that overflows returns the fallback instead of
        // throwing.
        try { return func(); }
        catch (OverflowException) { return defaultValueOnException; }
        catch (DivideByZeroException) { return defaultValueOnException; }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T InvokeOrFallback<T>(Func<T> func, T defaultValueOnException)
      where T : struct
    {
        try { return func(); }
        catch (OverflowException) { return defaultValueOnException; }
        catch (DivideByZeroException) { return defaultValueOnException; }
    }


    public static T Min<T>(T[] source)
    {
        if (source == null)
            throw new ArgumentNullException("source");

        var comparer = Comparer<T>.Default;
        // Lengths up to two are settled here: an empty array throws ArgumentException, one element
        // is returned as is, and two elements need a single comparison.
        switch (source.Length)
        {
            case 0:
                throw new ArgumentException();
            case 1:
                return source[0];
            case 2:
                // On a tie, Compare returns 0, so the second element is returned.
                return comparer.Compare(source[0], source[1]) < 0 ? source[0] : source[1];
        }
        T minimal = source[0];
        for (int i = 1; i < source.Length; ++i)
            if (comparer.Compare(source[i], minimal) < 0)
                minimal = source[i];
        return minimal;
    }

    public static T Min<T>(T first, T alternative)
    {
        // Ties return alternative, as in the two-element array case.
        return Comparer<T>.Default.Compare(first, alternative) < 0 ? first : alternative;
    }

    public static T Max<T>(T[] source)
    {
        if (source == null)
            throw new ArgumentNullException("source");

        var comparer = Comparer<T>.Default;
        switch (source.Length)
        {
            case 0:
                throw new ArgumentException();
            case 1:
                return source[0];
            case 2:
                // Ties likewise return the second element, while the loop below keeps the earliest
                // maximum.
                return comparer.Compare(source[0], source[1]) > 0 ? source[0] : source[1];
        }
        T maximum = source[0];
        for (int i = 1; i < source.Length; ++i)
            if (comparer.Compare(source[i], maximum) > 0)
                maximum = source[i];
        return maximum;
    }

    public static T Max<T>(T first, T alternative)
    {
        return Comparer<T>.Default.Compare(first, alternative) > 0 ? first : alternative;
    }

}
