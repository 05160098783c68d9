/*
 * Holds an immutable three-part key with value equality, and an extension that packs the first 32
 * bits of a BitArray into an int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Equality and hashing use the default comparer for each part, so two keys built from equal values
/// find the same dictionary entry.
/// </summary>
internal sealed class TripleKey<T0, T1, T2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T2 third;

	[DebuggerHidden]
	public TripleKey(T0 first, T1 second, T2 third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public T0 ExactDataFeedType
	{
		get { return first; }
	}

	public T1 SecondKey
	{
		get { return second; }
	}

	public T2 IsManual
	{
		get { return third; }
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		TripleKey<T0, T1, T2> other = obj as TripleKey<T0, T1, T2>;
		if (other == null)
		{
			return false;
		}
		return EqualityComparer<T0>.Default.Equals(first, other.first)
			&& EqualityComparer<T1>.Default.Equals(second, other.second)
			&& EqualityComparer<T2>.Default.Equals(third, other.third);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		unchecked
		{
			// Each part is folded into a running hash by adding and then multiplying, and
			// unchecked lets this wrap on overflow. Because of the multiplication, swapping two
			// parts usually changes the hash.
			int hash = (65634169 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295;
			hash = (hash + EqualityComparer<T1>.Default.GetHashCode(second)) * -1521134295;
			return hash + EqualityComparer<T2>.Default.GetHashCode(third);
		}
	}

	[DebuggerHidden]
	public override string ToString()
	{
		object[] array = new object[3];
		array[0] = first?.ToString();
		array[1] = second?.ToString();
		array[2] = third?.ToString();
		// The doubled braces print literal braces around the list, and a null part prints as
		// empty.
		string str = "{{ ExactDataFeedType = {0}, SecondKey = {1}, IsManual = {2} }}";
		IFormatProvider provider = null;
		return string.Format(provider, str, array);
	}
}

public static class BitArrayExtensions
{
	/// <summary>
	/// Each set bit i adds 2^i, and bits past index 31 are ignored. With bits 0 and 2 set, the
	/// result is 1 + 4 = 5. Bit 31 gives 2^31, which wraps to int.MinValue when cast from long, so
	/// a set bit 31 makes the result negative.
	/// </summary>
	public static int ToBitmask(this BitArray bits)
	{
		int num = 0;
		for (int i = 0; i < Math.Min(bits.Count, 32); i++)
		{
			if (bits[i])
			{
				double x = Math.Pow(2.0, (double)i);
				num += unchecked((int)(long)x);
			}
		}
		return num;
	}
}
