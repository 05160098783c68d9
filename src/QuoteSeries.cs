/*
 * Holds quotes in the order given and answers date lookups by binary search, so the input must
 * already be sorted ascending by DateTime. Each Try method first handles an empty series and
 * values past either end, then treats a negative search result as the complement of the insertion
 * point. A miss returns false with a default result. ApplyRange narrows this series in place,
 * while Between returns a new series with the same inclusive range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.TickerDataUtil.Quote;

public class QuoteSeries<T> where T : IReadOnlyQuote
{
    private List<T> _quotes;

    public QuoteSeries(IEnumerable<T> quotes)
    {
        // The source is copied, so later changes to it don't affect this series. No sorting is
        // done here.
        _quotes = new List<T>(quotes);
    }

    public T GetLast()
    {
        // On an empty series this returns default(T). The Try methods check Count before calling
        // it.
        return _quotes.LastOrDefault();
    }

    public T GetFirst()
    {
        return _quotes.FirstOrDefault();
    }

    public IReadOnlyList<T> AsReadOnlyList()
    {
        // The backing list itself is returned, not a copy. ApplyRange swaps in a new list, so a
        // list obtained earlier keeps its old contents.
        return _quotes;
    }

    private List<T> FindEodSecurityPricesInclusive(DateTime start, DateTime end)
    {
        var lo = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(start));
        var hi = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(end));
        var startIndex = lo >= 0 ? lo : ~lo;
        // Both bounds are inclusive. With dates 1,3,5,7, start 2 gives startIndex 1 and end 5
        // gives 2 + 1 = 3, so the width is 2 and the result is 3,5. A start after end can make the
        // width negative, which makes GetRange throw.
        var width = (hi >= 0 ? hi + 1 : ~hi) - startIndex;
        return new List<T>(_quotes.GetRange(startIndex, width));
    }

    public void ApplyRange(DateTime start, DateTime end)
    {
        _quotes = FindEodSecurityPricesInclusive(start, end);
    }

    public QuoteSeries<T> Between(DateTime start, DateTime end)
    {
        return new QuoteSeries<T>(FindEodSecurityPricesInclusive(start, end));
    }

    public bool TryGetExact(DateTime time, out IReadOnlyQuote priceQueryResult)
    {
        if (_quotes.Count == 0)
        {
            priceQueryResult = default(T);
            return false;
        }

        var index = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(time));
        // Only an exact DateTime match returns a non-negative index.
        if (index < 0)
        {
            priceQueryResult = default(T);
            return false;
        }

        priceQueryResult = _quotes[index];
        return true;
    }

    public bool TryGetOnOrAfter(DateTime time, out IReadOnlyQuote priceQueryResult)
    {
        if (_quotes.Count == 0)
        {
            priceQueryResult = default(T);
            return false;
        }

        switch (time)
        {
            case var _ when time > GetLast().DateTime:
                priceQueryResult = default(T);
                return false;

            // Any time at or before the first quote resolves to the first quote.
            case var _ when time <= GetFirst().DateTime:
                priceQueryResult = GetFirst();
                return true;
        }

        {
            var index = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(time));
            if (index < 0)
            {
                // ~index is the position of the first quote later than time.
                var newIndex = ~index;

                if (newIndex < _quotes.Count)
                {
                    priceQueryResult = _quotes[newIndex];
                    return true;
                }

                priceQueryResult = default(T);
                return false;
            }

            priceQueryResult = _quotes[index];
            return true;
        }
    }

    public bool TryGetOnOrBefore(DateTime time, out IReadOnlyQuote priceQueryResult)
    {
        if (_quotes.Count == 0)
        {
            priceQueryResult = default(T);
            return false;
        }

        switch (time)
        {
            case var _ when time < GetFirst().DateTime:
                priceQueryResult = default(T);
                return false;

            case var _ when time >= GetLast().DateTime:
                priceQueryResult = GetLast();
                return true;
        }

        {
            var index = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(time));
            if (index < 0)
            {
                var newIndex = ~index;

                if (newIndex > 0)
                {
                    // The quote just before the insertion point is the latest one earlier than
                    // time. With dates 1,3,5, time 4 gives newIndex 2, which returns 3.
                    priceQueryResult = _quotes[newIndex - 1];
                    return true;
                }

                priceQueryResult = default(T);
                return false;
            }

            priceQueryResult = _quotes[index];
            return true;
        }
    }

    public bool TryGetNearest(DateTime time, out IReadOnlyQuote priceQueryResult)
    {
        if (_quotes.Count == 0)
        {
            priceQueryResult = default(T);
            return false;
        }

        // Edge cases

        if (time >= GetLast().DateTime)
        {
            // Times outside the series snap to the nearer end instead of failing, so this method
            // returns false only when the series is empty.
            priceQueryResult = GetLast();
            return true;
        }

        if (time <= GetFirst().DateTime)
        {
            priceQueryResult = GetFirst();
            return true;
        }

        // Search to see where we fit.
        var index = BinarySearchHelper.BinarySearchList(_quotes, x => x.DateTime.CompareTo(time));
        if (index < 0)
        {
            var outOfBoundsIdx = ~index;

            if (outOfBoundsIdx == 0)
            {
                priceQueryResult = _quotes[outOfBoundsIdx];
                return true;
            }

            if (outOfBoundsIdx == _quotes.Count)
            {
                priceQueryResult = _quotes[outOfBoundsIdx - 1];
                return true;
            }

            var before = _quotes[outOfBoundsIdx - 1];
            var after = _quotes[outOfBoundsIdx];

            var timeFromBefore = after.DateTime - time;
            var timeFromAfter = time - before.DateTime;

            // Despite the names, timeFromBefore is the distance to after. The earlier quote wins
            // only when it is strictly closer. With 10:00 and 10:30, time 10:10 picks 10:00, and
            // 10:15 is a tie that picks 10:30.
            priceQueryResult = timeFromBefore > timeFromAfter ? before : after;
            return true;
        }

        priceQueryResult = _quotes[index];
        return true;
    }
}
