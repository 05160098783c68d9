/*
 * Extension methods that let LINQ ordering, set, join, grouping and lookup operators take
 * delegates instead of comparer objects. Each wrapper turns its delegate into an IComparer or
 * IEqualityComparer through ComparerFactory and forwards to the matching System.Linq overload, so
 * laziness, ordering and exceptions are those of LINQ. Two private comparers support chaining and
 * reversal: CompositeComparer consults a list of comparers in turn, and ReversedComparer negates
 * another comparer's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class OrderingExtensions
{
    /// <summary>
    /// The existing comparer is asked first and the key comparer from ComparerExtensions only on a
    /// tie; a null existing comparer makes CompositeComparer throw when Compare first runs.
    /// </summary>
    public static IComparer<TElement> CombineComparers<TElement, TKey>(this IComparer<TElement> comparer, Func<TElement, TKey> keySelector) =>
        new CompositeComparer<TElement>(
                new IComparer<TElement>[] { comparer, ComparerExtensions.AsKeyComparer<TElement, TKey>(keySelector) });

    /// <summary>
    /// Wraps rather than copies the comparer, so every comparison goes to the same instance with
    /// its sign flipped.
    /// </summary>
    public static IComparer<TElement> Reverse<TElement>(this IComparer<TElement> comparer)
    {
        return new ReversedComparer<TElement>(comparer);
    }

    /// <summary>
    /// The delegate gets two keys and must return a negative, zero or positive int as
    /// IComparer.Compare does; OrderBy stays a stable sort, so tied items keep source order.
    /// </summary>
    public static IOrderedEnumerable<TSource> OrderByWith<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, TKey, int> comparer) =>
        source.OrderBy(keySelector, ComparerFactory.CreateComparer<TKey>(comparer));

    public static IOrderedEnumerable<TSource> OrderByDescendingWith<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, TKey, int> comparer) =>
        source.OrderByDescending(keySelector, ComparerFactory.CreateComparer<TKey>(comparer));

    /// <summary>
    /// ThenBy variants only break ties left by earlier ordering, so they need an IOrderedEnumerable
    /// from OrderByWith, OrderBy or similar.
    /// </summary>
    public static IOrderedEnumerable<TSource> ThenByWith<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, TKey, int> comparer) =>
        source.ThenBy(keySelector, ComparerFactory.CreateComparer<TKey>(comparer));

    public static IOrderedEnumerable<TSource> ThenByDescendingWith<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, TKey, int> comparer) =>
        source.ThenByDescending(keySelector, ComparerFactory.CreateComparer<TKey>(comparer));

    /// <summary>
    /// Unlike the ordering helpers, these take a key projection rather than a two-argument
    /// comparison; item equality is whatever the comparer ComparerFactory builds from it decides.
    /// </summary>
    public static bool ContainsBy<TSource, TCompareKey>(this IEnumerable<TSource> source, TSource item, Func<TSource, TCompareKey> comparer) =>
        source.Contains(item, ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    /// <summary>
    /// Distinct yields, in source order, the first item of each set the built comparer deems equal,
    /// so later duplicates are dropped.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TCompareKey> comparer) => source.Distinct(ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    /// <summary>
    /// Except yields distinct items of first not matched in second, so duplicates inside first are
    /// removed too.
    /// </summary>
    public static IEnumerable<TSource> ExceptBy<TSource, TCompareKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TCompareKey> comparer) => first.Except(second, ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    /// <summary>
    /// The projection applies to the group key, not the source item, so grouping rests on what the
    /// built comparer makes of projected keys.
    /// </summary>
    public static IEnumerable<TResult> GroupByElement<TSource, TKey, TResult, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector, Func<TKey, TCompareKey> comparer) =>
        source.GroupBy(keySelector, resultSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    public static IEnumerable<IGrouping<TKey, TElement>> GroupByElement<TSource, TKey, TElement, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, TCompareKey> comparer) =>
        source.GroupBy(keySelector, elementSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    public static IEnumerable<TResult> GroupByElementResult<TSource, TKey, TElement, TResult, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, Func<TKey, TCompareKey> comparer) =>
        source.GroupBy(keySelector, elementSelector, resultSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    /// <summary>
    /// GroupJoin yields every outer item, with an empty inner sequence when no inner key matches;
    /// JoinWith drops such outer items instead.
    /// </summary>
    public static IEnumerable<TResult> GroupJoinWith<TOuter, TInner, TKey, TResult, TCompareKey>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner, Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector, Func<TOuter, IEnumerable<TInner>, TResult> resultSelector, Func<TKey, TCompareKey> comparer) =>
        outer.GroupJoin(inner, outerKeySelector, innerKeySelector, resultSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    public static IEnumerable<TSource> IntersectBy<TSource, TCompareKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TCompareKey> comparer) => first.Intersect(second, ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    public static IEnumerable<TResult> JoinWith<TOuter, TInner, TKey, TResult, TCompareKey>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner, Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TResult> resultSelector, Func<TKey, TCompareKey> comparer) =>
        outer.Join(inner, outerKeySelector, innerKeySelector, resultSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    /// <summary>
    /// SequenceEqual also needs equal length and order; two empty sequences compare equal.
    /// </summary>
    public static bool SequenceEqualBy<TSource, TCompareKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TCompareKey> comparer) => first.SequenceEqual(second, ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    /// <summary>
    /// ToDictionary throws ArgumentException when two items give keys the comparer treats as equal,
    /// whereas ToLookupBy gathers them under one key.
    /// </summary>
    public static Dictionary<TKey, TElement> ToDictionaryBy<TSource, TKey, TElement, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, TCompareKey> comparer) =>
        source.ToDictionary(keySelector, elementSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    public static ILookup<TKey, TElement> ToLookupBy<TSource, TKey, TElement, TCompareKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, TCompareKey> comparer) =>
        source.ToLookup(keySelector, elementSelector, ComparerFactory.CreateEqualityComparer<TKey, TCompareKey>(comparer));

    /// <summary>
    /// Union yields distinct items of first, then unmatched ones of second.
    /// </summary>
    public static IEnumerable<TSource> UnionBy<TSource, TCompareKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TCompareKey> comparer) => first.Union(second, ComparerFactory.CreateEqualityComparer<TSource, TCompareKey>(comparer));

    private sealed class ReversedComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _comparer;

        public ReversedComparer(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        /// <summary>
        /// Negation flips order: an inner result of 3 for (a, b) becomes -3, so b sorts before a.
        /// </summary>
        public int Compare(T x, T y) =>
            -_comparer.Compare(x, y);
    }

    /// <summary>
    /// Asks the comparers in order and returns the first result that is not zero.
    /// </summary>
    private sealed class CompositeComparer<T> : IComparer<T>
    {
        private readonly IComparer<T>[] _comparers;

        public CompositeComparer(IComparer<T>[] comparers)
        {
            _comparers = comparers;
        }

        public int Compare(T x, T y)
        {
            foreach (var comparer in _comparers)
            {
                int result = comparer.Compare(x, y);
                if (result != 0)
                    return result;
            }
            // Reached only when every comparer ties, which includes an empty array.
            return 0;
        }
    }
}
