/*
 * Extension helpers for sequences: paging through items with first/last flags, counting, joining
 * to text, copying to a list, filtering or checking by key, and picking the item with the smallest
 * key. Each walks its source once, with one forward look in the positioned loop. The key-based
 * helpers keep a HashSet of keys seen so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class CollectionExtensions
{
    /// <summary>
    /// The member name is captured once from an expression. Each throws if it is ever
    /// invoked, so it can only appear inside this expression.
    /// </summary>
    static readonly string AnonymousType = ReflectionHelper.GetMemberName<object>(() => Enumerable.Empty<object>().Each());

    public static string GetCachedName()
    {
        return AnonymousType;
    }

    public static T Each<T>(this IEnumerable<T> source)
    {
        throw new NotSupportedException();
    }

    public static void ForEachWithPosition<T>(this IEnumerable<T> source, PositionedAction<T> callback)
    {
        // One item is read ahead so the callback can be told whether the current item is the last
        // one. For [a, b, c], a gets (0, first, not last) and c gets (2, not first, last). A
        // single item is both first and last, and an empty source never calls the callback.
        var enumerator = source.GetEnumerator();
        var isFirst = true;
        var hasNext = enumerator.MoveNext();

        var index = 0;
        while (hasNext)
        {
            var current = enumerator.Current;
            hasNext = enumerator.MoveNext();
            callback(current, new ElementPosition(index, isFirst, !hasNext));
            isFirst = false;

            index++;
        }
    }

    public static int CountElements(this IEnumerable source)
    {
        // Collections report their count directly. Any other sequence is walked to the end.
        ICollection collection = source as ICollection;
        if (collection != null)
            return collection.Count;

        var count = 0;

        var enumerator = source.GetEnumerator();
        // The enumerator is disposed after counting when it implements IDisposable, even if
        // MoveNext throws.
        UsingEnumerator(enumerator, () =>
        {
            while (enumerator.MoveNext())
            {
                count++;
            }
        });

        return count;
    }

    static void UsingEnumerator(object test, Action callback)
    {
        try
        {
            callback();
        }
        finally
        {
            // A non-generic IEnumerator need not be IDisposable, so the cast is checked rather
            // than assumed.
            var disposable = test as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }

    public static string JoinElements(this IEnumerable enumerable)
    {
        // OfType<object> drops null elements before they are joined.
        return JoinElements<object>(enumerable.OfType<object>());
    }

    public static string JoinElements<T>(this IEnumerable<T> enumerable)
    {
        string seperator = ",";
        // Each element is converted with ToString, so a null element in the generic overload
        // throws. For [1, 2, 3] the result is "[1,2,3]", and an empty sequence gives "[]".
        IEnumerable<string> test = enumerable
            .Select(a => a.ToString())
            .AsEnumerable();
        return $"[{string.Join(seperator, test)}]";
    }

    public static List<T> AsReusable<T>(this IEnumerable<T> enumerable)
    {
        // Copies the sequence into a new list so it can be enumerated more than once without
        // running the source again.
        return new List<T>(enumerable);
    }

    /// <summary>
    /// Keeps the first item for each key. The filter runs lazily, with one key set for each enumeration.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        var seenKeys = new HashSet<TKey>();

        foreach (var a in source)
            if (seenKeys.Add(keySelector(a)))
                yield return a;
    }

    public static Boolean HasDuplicatesBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        var pool = new HashSet<TKey>();
        foreach (var source1 in source)
        {
            var tkey = selector(source1);
            // Stops at the first repeated key. An empty source returns false.
            if (!pool.Add(tkey))
                return true;
        }
        return false;
    }

    public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        return source.MinBy(keySelector, Comparer<TKey>.Default);
    }

    /// <summary>
    /// Throws on an empty source. Because only a strictly smaller key replaces the best, ties keep
    /// the earliest item: keys 3, 1, 1 return the second item.
    /// </summary>
    public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer)
    {
        using (var e = source.GetEnumerator())
        {
            if (!e.MoveNext())
            {
                throw new InvalidOperationException("SourceContainsNoElements");
            }
            var zero = e.Current;
            var bestKey = keySelector(zero);
            while (e.MoveNext())
            {
                var value = e.Current;
                var key = keySelector(value);
                if (comparer.Compare(key, bestKey) < 0)
                {
                    zero = value;
                    bestKey = key;
                }
            }
            return zero;
        }
    }

    /// <summary>
    /// The position handed to a PositionedAction callback. Its values are set only through the
    /// constructor, since the setters are private.
    /// </summary>
    public struct ElementPosition
    {
        private int _index;
        private bool _isFirst;
        private bool _isLast;

        /// <summary>
        /// Chaining to this() zero-fills the struct so the setter methods may be called before
        /// every field is assigned.
        /// </summary>
        public ElementPosition(int index, bool isFirst, bool isLast) : this()
        {
            SetIndex(index);
            SetIsFirst(isFirst);
            SetIsLast(isLast);
        }

        public int Index()
        {
            return _index;
        }

        private void SetIndex(int value)
        {
            _index = value;
        }

        public bool IsFirst()
        {
            return _isFirst;
        }

        private void SetIsFirst(bool value)
        {
            _isFirst = value;
        }

        public bool IsLast()
        {
            return _isLast;
        }

        private void SetIsLast(bool value)
        {
            _isLast = value;
        }
    }

    public delegate void PositionedAction<in T>(T item, ElementPosition position);
}
