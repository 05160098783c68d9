using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Aligns several price series into one date-sorted table with one column per ticker.
/// </summary>
public sealed class AlignedSeriesTable {
    private readonly Dictionary<TickerObjectId, int> columnIndex;
    private readonly SortedDictionary<DateTime, double?[]> rows;

    public AlignedSeriesTable(IReadOnlyDictionary<TickerObjectId, IEnumerable<TrackedValue<double>>> priceDictionary) {
        // The column mapping must be built before the table, because each row array is indexed by
        // it.
        columnIndex = createMapping(priceDictionary.Keys);
        rows = createPriceTable(priceDictionary, columnIndex);
    }

    public Dictionary<TickerObjectId, int> GetColumnIndex() {
        return columnIndex;
    }

    public SortedDictionary<DateTime, double?[]> GetRows() {
        return rows;
    }

    public int GetRowCount() {
        return rows.Count;
    }

    public int GetColumnCount() {
        return columnIndex.Count;
    }

    /// <summary>
    /// Throws KeyNotFoundException when either the ticker or the exact date is absent; there is no
    /// nearest-date lookup.
    /// </summary>
    public double? this[TickerObjectId id, DateTime dt] {
        get {
            int i;
            if (!columnIndex.TryGetValue(id, out i)) throw new KeyNotFoundException(StringResolver.GetString(-997538481));
            double?[] prices;
            if (!rows.TryGetValue(dt, out prices)) throw new KeyNotFoundException(StringResolver.GetString(-997538536));
            return prices[i];
        }
    }

    private static Dictionary<TickerObjectId, int> createMapping(IEnumerable<TickerObjectId> keys) {
        var memo = new Dictionary<TickerObjectId, int>();
        int i = 0;
        // Columns follow the key enumeration order; a duplicate key would make Add throw.
        foreach (var key in keys)
            memo.Add(key, i++);
        return memo;
    }

    /// <summary>
    /// Each row holds one slot per ticker; a slot stays null until a price for that date is seen.
    /// </summary>
    private static SortedDictionary<DateTime, double?[]> createPriceTable(IReadOnlyDictionary<TickerObjectId, IEnumerable<TrackedValue<double>>> priceDictionary, Dictionary<TickerObjectId, int> securityIdIndex) {
        var returnValue = new SortedDictionary<DateTime, double?[]>();
        foreach (var keyValue in priceDictionary) {
            double?[] prices;
            var index = securityIdIndex[keyValue.Key];
            foreach (var dateValue in keyValue.Value) {
                if (!returnValue.TryGetValue(dateValue.DateTime, out prices)) {
                    // Sized by the ticker count, matching the column indices from createMapping.
                    prices = new double?[priceDictionary.Count];
                    returnValue.Add(dateValue.DateTime, prices);
                }
                // If a series repeats a date, the later value overwrites the earlier one.
                prices[index] = dateValue.Value;
            }
        }
        // Forward fill: a gap takes the previous row's value. Series A with prices on days 1 and 3
        // and series B only on day 2 gives A on day 2 equal to A's day-1 price. Gaps before a
        // series' first date stay null.
        if (returnValue.Count > 1) {
            var previousPrices = returnValue.First().Value;
            foreach (var prices in returnValue.Skip(1)) {
                for (int i = 0; i < prices.Value.Length; i++)
                    if (!prices.Value[i].HasValue) {
                        prices.Value[i] = previousPrices[i];
                    }
                // The previous row is already filled, so a value carries across any number of
                // consecutive gaps.
                previousPrices = prices.Value;
            }
        }
        return returnValue;
    }
}
