/*
 * Immutable key made of two strings. It compares and hashes on both parts together, so it can act
 * as its own equality comparer and as a sort key.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public sealed class CompositeKey: IEquatable<CompositeKey>, IEqualityComparer<CompositeKey>, IComparer<CompositeKey>, IComparable<CompositeKey>
{
	private readonly string _enumVal;
	private readonly string _description;

	public CompositeKey( string enumVal , string description ) {
		_enumVal = enumVal;
		_description = description;
	}

	public String GetPrimary() {
		return _enumVal;
	}

	public String GetSecondary() {
		return _description;
	}

	/// <summary>
	/// Hashes the joined text, so ("ab","c") and ("a","bc") share a hash code. AreEqual still tells
	/// them apart.
	/// </summary>
	public override int GetHashCode()
	{
		return (GetPrimary() + GetSecondary()).GetHashCode();
	}

	/// <summary>
	/// Two nulls are equal through the reference check. A null against a non-null key is unequal.
	/// </summary>
	private static bool AreEqual( CompositeKey a, CompositeKey b )
	{
		if (ReferenceEquals(a, b))
			return true;
		if ((object)a == null || (object)b == null)
			return false;
		return
				a.GetPrimary() == b.GetPrimary() &&
				a.GetSecondary() == b.GetSecondary();
	}

	public static bool operator ==(CompositeKey a, CompositeKey b)
	{
		return AreEqual(a, b );
	}
	public static bool operator !=(CompositeKey a, CompositeKey b)
	{
		return !AreEqual(a, b);
	}

	public override bool Equals( object target )
	{
		if (target == null) return false;
		if (GetType() != target.GetType()) return false;
		CompositeKey t = (CompositeKey)target;
		return AreEqual( this, t );
	}

	public bool Equals(CompositeKey x, CompositeKey y)
	{
		return AreEqual(x, y);
	}

	public int GetHashCode(CompositeKey obj)
	{
		return obj.GetHashCode();
	}

	public bool Equals(CompositeKey other)
	{
		return AreEqual( this, other );
	}

	/// <summary>
	/// Passes to the default comparer, which calls CompareTo below.
	/// </summary>
	public int Compare(CompositeKey x, CompositeKey y)
	{
		return Comparer<CompositeKey>.Default.Compare(x, y);
	}

	public int CompareTo(CompositeKey other)
	{
		if ((object)other == null)
			return 1;
		// Orders by the joined text using culture-sensitive string comparison. Any key sorts after
		// null.
		return (GetPrimary() + GetSecondary()).CompareTo(other.GetPrimary() + other.GetSecondary());
	}
}
