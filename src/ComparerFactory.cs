using System;
using System.Collections.Generic;

/// <summary>
/// Provides some additional simplicity in creating <see cref="IComparer{T}"/> and
/// <see cref="IEqualityComparer{T}"/> instances.
/// </summary>
public static class ComparerFactory
{
    /// <summary>
    /// Creates an <see cref="IComparer{T}"/> instance.
    /// </summary>
    /// <param name="comparer">
    /// The <see cref="Func{T, T, Int32}"/> delegate representing the comparison method.
    /// </param>
    /// <typeparam name="T">
    /// The type of object that the comparer can compare.
    /// </typeparam>
    /// <returns>
    /// An <see cref="IComparer{T}"/> instance for comparing objects of type <typeparamref name="T"/>.
    /// </returns>
    public static IComparer<T> CreateComparer<T>(Func<T, T, Int32> comparer)
    {
        // The delegate is stored and called later, so a null is rejected here rather than at the
        // first comparison.
        if (comparer == null) throw new ArgumentNullException(StringResolver.GetString(-997612101));

        return new DelegateComparer<T>(comparer);
    }

    /// <summary>
    /// Creates an <see cref="IEqualityComparer{T}"/> instance.
    /// </summary>
    /// <param name="keySelector">
    /// A <see cref="Func{T, Object}"/> delegate representing a method to produce a
    /// unique key for a given object.  The keys are compared to determine if two objects are equal.
    /// </param>
    /// <typeparam name="T">
    /// The type of object that the comparer can compare.
    /// </typeparam>
    /// <typeparam name="TKey">
    /// The type of the key (or uniquifier) for objects of type <typeparamref name="T"/>.  Key types
    /// must override <see cref="Object.GetHashCode"/> and <see cref="Object.Equals(Object)"/>
    /// in order to determine equality properly.
    /// </typeparam>
    /// <returns>
    /// An <see cref="IEqualityComparer{T}"/> instance for comparing objects of type <typeparamref name="T"/>.
    /// </returns>
    public static IEqualityComparer<T> CreateEqualityComparer<T, TKey>(Func<T, TKey> keySelector)
    {
        if (keySelector == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997612108));
        }

        return CreateEqualityComparer<T>(
            (x, y) =>
            {
                // Covers the same instance and two nulls at once, skipping the key selector for
                // them.
                if ((object)x == (object)y) return true;
                if (x == null || y == null) return false;
                return keySelector(x).Equals(keySelector(y));
            },
            x => x == null ? 0 : keySelector(x).GetHashCode()
            );
    }

    /// <summary>
    /// Creates an <see cref="IEqualityComparer{T}"/> instance.
    /// </summary>
    /// <param name="equalityComparer">
    /// The <see cref="Func{T, T, Boolean}"/> delegate representing the equality test method.
    /// </param>
    /// <param name="hashProducer">
    /// The <see cref="Func{T, Int32}"/> delegate representing the method producing a hash code for an object.
    /// </param>
    /// <typeparam name="T">
    /// The type of object that the comparer can compare.
    /// </typeparam>
    /// <returns>
    /// An <see cref="IEqualityComparer{T}"/> instance for comparing objects of type <typeparamref name="T"/>.
    /// </returns>
    public static IEqualityComparer<T> CreateEqualityComparer<T>(Func<T, T, Boolean> equalityComparer, Func<T, Int32> hashProducer)
    {
        // Both delegates are checked up front because the returned comparer calls them without
        // further checks.
        if (equalityComparer == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997612127));
        }

        if (hashProducer == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997612134));
        }

        return new DelegateEqualityComparer<T>(equalityComparer, hashProducer);
    }

    public static Int32 CompareOptionals<T>(OptionalValue<T> x, OptionalValue<T> y) where T : IComparable<T>
    {
        // Missing values sort before present ones and two missing values tie, so an empty optional
        // always orders first.
        if (!x.HasValue() && !y.HasValue()) return 0;
        if (!x.HasValue() && y.HasValue()) return -1;
        if (x.HasValue() && !y.HasValue()) return 1;
        // Only reached when both hold a value, so the comparison never sees an absent one.
        return Comparer<T>.Default.Compare(x.Value, y.Value);
    }

    private sealed class DelegateComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> comparison;

        public DelegateComparer(Func<T, T, int> comparison)
        {
            this.comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            // Nulls order before every non-null item, so the supplied delegate only ever receives
            // two non-null arguments.
            if (x == null)
            {
                return y == null ? 0 : -1;
            }

            if (y == null)
            {
                return 1;
            }

            return comparison(x, y);
        }
    }

    private sealed class DelegateEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equalityComparer;
        private readonly Func<T, int> hashProducer;

        public DelegateEqualityComparer(Func<T, T, bool> equalityComparer, Func<T, int> hashProducer)
        {
            this.equalityComparer = equalityComparer;
            this.hashProducer = hashProducer;
        }

        public bool Equals(T x, T y)
        {
            // Two nulls are equal and a null never equals a non-null, so the delegate is only
            // called with two non-null items.
            if (x == null)
            {
                return y == null;
            }

            if (y == null)
            {
                return false;
            }

            return equalityComparer(x, y);
        }

        /// <summary>
        /// The hash delegate also receives null items, so it must handle null itself.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return hashProducer(obj);
        }
    }
}
