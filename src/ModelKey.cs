using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Defines a class that uniquely identifies an object of type <typeparamref name="T"/>.
/// </summary>
/// <typeparam name="T">Type to uniquely identify.</typeparam>
public class ModelKey<T> : IEquatable<ModelKey<T>>, IEqualityComparer<ModelKey<T>>, IComparer<ModelKey<T>>, IComparable<ModelKey<T>> where T : ModelObjectBase

{
    private readonly long m_id;

    /// <summary>
    /// Protected constructor (hence create from given id)
    /// </summary>
    /// <param name="id">Oid</param>
    protected ModelKey(long id)
    {
        // Ids below -1 are clamped, so -5 becomes -1. Every invalid key then holds the same Oid
        // and compares equal.
        this.m_id = Math.Max(-1L, id);
    }

    /// <summary>
    /// Protected constructor (hence create from given object)
    /// </summary>
    /// <param name="item">Item to build from.</param>
    protected ModelKey(T item)
    {
        // A null item gives -1, the same Oid as the parameterless constructor, so it yields an
        // invalid key.
        this.m_id = (null != item) ? ((LightModelObjectBase)item).Oid : -1L;
    }

    /// <summary>
    /// Protected constructor.
    /// </summary>
    protected ModelKey()
    {
        // -1 is the single marker for a key with no record, which IsValid treats as invalid.
        this.m_id = -1L;
    }

    /// <summary>
    /// Static instance returned on conversion from <see cref="SharedInstanceHolder"/>.
    /// </summary>
    private static readonly ModelKey<T> s_auto = new ModelKey<T>();

    /// <summary>
    /// Get: ID (Oid)
    /// </summary>
    public long Oid
    {
        get
        {
            return this.m_id;
        }
    }

    /// <summary>
    /// Get: is this a valid object?  Special instances have no ID.
    /// </summary>
    public bool IsValid
    {
        get
        {
            // After clamping, -1 is the only negative Oid, so false here always means Oid is -1.
            return this.Oid >= 0;
        }
    }

    /// <summary>
    /// Create from array of strings
    /// </summary>
    /// <param name="input">Input array.</param>
    /// <returns>Output object.</returns>
    public static ModelKey<T> Parse(string[] input)
    {
        // Only the first element is read. It must fit in an int or int.Parse throws, even though
        // ToStringArray writes the full long.
        return new ModelKey<T>((long)int.Parse(input[0]));
    }

    /// <summary>
    /// Create array of strings
    /// </summary>
    /// <returns>Output array of strings.</returns>
    public string[] ToStringArray()
    {
        return new string[] { Oid.ToString() };
    }

    /// <summary>
    /// Conversion operator from <see cref="SharedInstanceHolder"/>s.
    /// </summary>
    public static implicit operator ModelKey<T>(SharedInstanceHolder param)
    {
        // Every SharedInstanceHolder converts to one shared instance with Oid -1, which equals any
        // other invalid key.
        return s_auto;
    }

    /// <summary>
    /// Conversion operator from <typeparamref name="T"/>s.
    /// </summary>
    public static implicit operator ModelKey<T>(T param)
    {
        return new ModelKey<T>(param);
    }

    /// <summary>
    /// Conversion operator from longs.
    /// </summary>
    public static implicit operator ModelKey<T>(long param)
    {
        // Goes through the clamping constructor, so any negative long becomes an invalid key.
        return new ModelKey<T>(param);
    }

    /// <summary>
    /// Get hash code for use in hash tables.
    /// </summary>
    /// <returns>GetHashCode()</returns>
    public override int GetHashCode()
    {
        // Hashing on Oid alone keeps this consistent with equality, which also compares only Oid.
        return this.Oid.GetHashCode();
    }

    /// <summary>
    /// Check if equal.
    /// </summary>
    /// <param name="left">Left.</param>
    /// <param name="right">Right.</param>
    /// <returns>Equality</returns>
    private static bool AreEqual(ModelKey<T> left, ModelKey<T> right)
    {
        // Checking references first makes two null keys equal and skips the Oid comparison for the
        // same instance.
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }

        // The casts to object avoid calling the overloaded == operator, which would recurse.
        if (((object)left == null) || ((object)right == null))
        {
            return false;
        }

        // Distinct instances with the same Oid are equal, so keys can be rebuilt from ids and
        // still match.
        return left.Oid == right.Oid;
    }

    /// <summary>
    /// Check if equal.
    /// </summary>
    /// <param name="left">Left.</param>
    /// <param name="right">Right.</param>
    /// <returns>Equality</returns>
    public static bool operator ==(ModelKey<T> left, ModelKey<T> right) 
        => AreEqual(left, right);

    /// <summary>
    /// Check if not equal.
    /// </summary>
    /// <param name="left">Left.</param>
    /// <param name="right">Right.</param>
    /// <returns>Equality</returns>
    public static bool operator !=(ModelKey<T> left, ModelKey<T> right) 
        => !AreEqual(left, right);

    /// <summary>
    /// Check if equal.
    /// </summary>
    /// <param name="obj">Object to compare to.</param>
    /// <returns>Equality.</returns>
    public override bool Equals(object obj)
        => ((obj != null) && (GetType() == obj.GetType()))
            ? AreEqual(this, (ModelKey<T>)obj)
            : false;

    /// <summary>
    /// Check if two objects of this type are equal
    /// </summary>
    /// <param name="x">First object</param>
    /// <param name="y">Second object</param>
    /// <returns>True if equal, false otherwise</returns>
    public bool Equals(ModelKey<T> x, ModelKey<T> y)
        => AreEqual(x, y);

    /// <summary>
    /// Get the hash code.
    /// </summary>
    /// <param name="obj">Object</param>
    /// <returns>Hash code.</returns>
    public int GetHashCode(ModelKey<T> obj)
        => obj.GetHashCode();

    /// <summary>
    /// Compare equal.
    /// </summary>
    /// <param name="other">Other object.</param>
    /// <returns>Equality.</returns>
    public bool Equals(ModelKey<T> other)
        => AreEqual(this, other);

    /// <summary>
    /// Compare (IComparer).
    /// </summary>
    /// <param name="x">Left.</param>
    /// <param name="y">Right.</param>
    /// <returns>Comparison.</returns>
    public int Compare(ModelKey<T> x, ModelKey<T> y) 
        => Comparer<ModelKey<T>>.Default.Compare(x, y);

    /// <summary>
    /// Compare (IComparable).
    /// </summary>
    /// <param name="other">Other object.</param>
    /// <returns>Comparison.</returns>
    public int CompareTo(ModelKey<T> other) =>
        ReferenceEquals(other, null) ? 1 : this.Oid.CompareTo(other.Oid);
}
