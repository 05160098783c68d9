using System;
using System.Collections.Generic;

/// <summary>
/// Equality and ordering go by Key alone; two entities with the same key are equal even if other
/// data differs.
/// </summary>
public abstract class KeyedEntityBase : IEquatable<KeyedEntityBase>, IEqualityComparer<KeyedEntityBase>,
	IComparer<KeyedEntityBase>, IComparable<KeyedEntityBase>
{
	private readonly long key;

	protected KeyedEntityBase(long key)
	{
		this.key = key;
	}

	public long Key
	{
		get { return key; }
	}

	public override int GetHashCode()
	{
		return Key.GetHashCode();
	}

	private static bool AreEqual(KeyedEntityBase left, KeyedEntityBase right)
	{
		if (ReferenceEquals(left, right))
		{
			return true;
		}
		if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
		{
			return false;
		}
		return left.Key == right.Key;
	}

	public static bool operator ==(KeyedEntityBase left, KeyedEntityBase right)
	{
		return AreEqual(left, right);
	}

	public static bool operator !=(KeyedEntityBase left, KeyedEntityBase right)
	{
		return !AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		// Requires the exact same runtime type, so subclasses with equal keys are not equal here,
		// though == and the comparer ignore type.
		if (obj != null && GetType() == obj.GetType())
		{
			KeyedEntityBase other = (KeyedEntityBase)obj;
			return AreEqual(this, other);
		}
		return false;
	}

	public bool Equals(KeyedEntityBase x, KeyedEntityBase y)
	{
		return AreEqual(x, y);
	}

	public int GetHashCode(KeyedEntityBase obj)
	{
		// Throws on a null argument.
		return obj.GetHashCode();
	}

	public bool Equals(KeyedEntityBase other)
	{
		return AreEqual(this, other);
	}

	/// <summary>
	/// Defers to CompareTo, so order is by Key with null first.
	/// </summary>
	public int Compare(KeyedEntityBase x, KeyedEntityBase y)
	{
		return Comparer<KeyedEntityBase>.Default.Compare(x, y);
	}

	public int CompareTo(KeyedEntityBase other)
	{
		// Null sorts before any entity.
		if (ReferenceEquals(other, null))
		{
			return 1;
		}
		return Key.CompareTo(other.Key);
	}
}
