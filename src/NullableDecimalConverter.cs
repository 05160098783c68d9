/*
 * Both methods behave identically: they convert a double to decimal and return null instead of
 * throwing when Convert.ToDecimal overflows, as with NaN, infinities or magnitudes beyond
 * decimal's range.
 */
using System;
using System.Runtime.CompilerServices;

public sealed class NullableDecimalConverter
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static decimal? TryToNullableDecimal(double value)
	{
		try
		{
			return Convert.ToDecimal(value);
		}
		catch (OverflowException)
		{
			return null;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static decimal? ToNullableDecimal(double value)
	{
		try
		{
			return Convert.ToDecimal(value);
		}
		catch (OverflowException)
		{
			return null;
		}
	}
}
