/*
 * Holds the quotes of one ticker in a date-sorted dictionary behind a read/write lock and tracks
 * two date ranges. The main range spans the held quotes; the secondary range combines it with the
 * range the database handler reports. Quotes arrive through Add and AddRange, or from the
 * historical filter the first time GetLatestQuote or EnsureLoaded needs them, which sets a flag
 * that Refresh clears by dropping quotes marked as in the database. Every change resets the lazily
 * built snapshot that GetPage returns, and TrimCache drops old database-backed quotes once the
 * count exceeds a percent threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil.Quote;

/// <summary>
/// Caches the history quotes of a ticker together with their date ranges.
/// IOHLCV should be immutable type.
/// </summary>
public class QuoteCache<TIOHLCV> where TIOHLCV : IReadOnlyQuote
{
	private readonly FileLabelFormatter m_FileLabelFormatter;
	private readonly ReadWriteLockManager m_Lock;
	/// <summary>
	/// An unordered secondary range counts as empty, which is what NeedsRefresh reports.
	/// </summary>
	private DateRange m_SecondaryDateRange;
	private DateRange m_MainDateRange;
	private readonly SortedDictionary<DateTime, TIOHLCV> m_DataCollection;
	/// <summary>
	/// True once the historical filter's quotes have been merged, so they are loaded at most once
	/// until Refresh.
	/// </summary>
	private bool m_AutoCorrectionEnabled;
	private readonly QuoteSelector<TIOHLCV> m_HistoricalDataFilter;
	private readonly TickerMatchHandler m_DatabaseDateRangeHandler;
	private readonly ModelKey<TickerBaseObject> m_TickerName;
	private readonly int m_RequestedNumberOfQuotes;
	/// <summary>
	/// Built by OnGetValues under the same lock that guards the data.
	/// </summary>
	private readonly ResettableLazy<QuoteSnapshot<TIOHLCV>> m_ValuesCache;

	public QuoteCache(ModelKey<TickerBaseObject> tickerName, int requestedNumberOfQuotes, QuoteSelector<TIOHLCV> historicalDataFilter, TickerMatchHandler databaseDateRangeHandler)
	{
		m_FileLabelFormatter = new FileLabelFormatter();
		m_Lock = new ReadWriteLockManager();
		m_AutoCorrectionEnabled = false;
		m_TickerName = tickerName;
		m_RequestedNumberOfQuotes = requestedNumberOfQuotes;
		m_HistoricalDataFilter = historicalDataFilter;
		m_DatabaseDateRangeHandler = databaseDateRangeHandler;

		m_DataCollection = new SortedDictionary<DateTime, TIOHLCV>();
		m_MainDateRange = new DateRange();
		m_SecondaryDateRange = new DateRange();
		m_ValuesCache = new ResettableLazy<QuoteSnapshot<TIOHLCV>>(m_Lock, OnGetValues);
		// The database handler is queried during construction, so the secondary range reflects the
		// database before any quote is added.
		UpdateSecondaryDateRange();
	}

	public QuoteSnapshot<TIOHLCV> GetPage() {
		return m_ValuesCache.GetValue();
	}

	public CurrencyRatePair GetDateRange() {
		using(m_Lock.EnterReadScope()) {
			return new CurrencyRatePair(m_SecondaryDateRange.Clone(), m_MainDateRange.Clone());
		}
	}

	public bool NeedsRefresh() {
		using(m_Lock.EnterReadScope()) {
			return SecondaryDateRangeEmpty();
		}
	}

	public OptionalValue<TIOHLCV> GetLatestQuote() {
		using(m_Lock.EnterUpgradeableScope()) {
			// Neither the database nor the cache knows any dates, so there is nothing to return.
			if(SecondaryDateRangeEmpty()) {
				return ResultFactory.Empty();
			}

			// The upgradeable scope lets the historical load take the write lock only when the
			// cache is empty or ends before the secondary range.
			if(!m_MainDateRange.IsOrdered(false) || m_MainDateRange.EndDate < m_SecondaryDateRange.EndDate) {
				using(m_Lock.EnterWriteScope()) {
					ApplyAutoCorrectionIfNotApplied();
				}
			}

			// The sorted dictionary's last value is the quote with the latest date.
			return m_DataCollection.Values.Last();
		}
	}

	public void TrimCache() {
		using(m_Lock.EnterWriteScope()) {
			RemoveOldQuotes();
			InvalidateValuesCache();
		}
	}

	public void EnsureLoaded() {
		using(m_Lock.EnterWriteScope()) {
			ApplyAutoCorrectionIfNotApplied();
			ClearValuesCache();
		}
	}

	public void Add(TIOHLCV quote)
	{
		using(m_Lock.EnterWriteScope()) {
			AddInner(quote);
			InvalidateValuesCache();
		}
	}

	public void AddRange(IEnumerable<TIOHLCV> quotes) {
		// Empty input returns without taking the lock or touching the snapshot.
		if(!quotes.Any()) {
			return;
		}
		using(m_Lock.EnterWriteScope()) {
			AddRangeInner(quotes);
			InvalidateValuesCache();
		}
	}

	public void Refresh()
	{
		using(m_Lock.EnterWriteScope()) {
			if(m_AutoCorrectionEnabled) {
				// Removing inside the loop relies on AsReusable not enumerating the live
				// dictionary, since a SortedDictionary enumerator throws after modification.
				foreach(var quote in m_DataCollection.Values.AsReusable()) {
					// Only quotes marked InDatabase are dropped; the main range is recomputed from
					// the rest and the flag cleared, so the next access reloads history.
					if(quote.QuoteStatus == QuoteStatus.InDatabase) {
						m_DataCollection.Remove(quote.DateTime);
					}
				}
				SetMainDateRange();
				ClearValuesCache();
				m_AutoCorrectionEnabled = false;
			}
			UpdateSecondaryDateRange();
		}
	}

	private void UpdateSecondaryDateRange() {
		var dateRange = new DateRange();
		ITimeValidator databaseDateRange = m_DatabaseDateRangeHandler(m_TickerName, m_RequestedNumberOfQuotes);
		// Both the database range and the main range are applied to a fresh range.
		dateRange.ApplyDates(false, databaseDateRange);
		dateRange.ApplyDates(false, m_MainDateRange);
		m_SecondaryDateRange = dateRange;
	}

	private void SetMainDateRange() {
		if(m_DataCollection.Count > 0) {
			// Sorted keys make the first and last entries the earliest and latest dates.
			m_MainDateRange = new DateRange(m_DataCollection.First().Key, m_DataCollection.Last().Key);
			return;
		}
		m_MainDateRange = new DateRange();
	}

	private void AddInner(TIOHLCV quote) {
		// Both ranges take the quote's date before it is stored, and a quote with an existing date
		// replaces the old one.
		m_SecondaryDateRange.ApplyDates(false, new DateTime[] { quote.DateTime });
		m_MainDateRange.ApplyDates(false, new DateTime[] { quote.DateTime });
		m_DataCollection[quote.DateTime] = quote;
	}

	private void AddRangeInner(IEnumerable<TIOHLCV> quotes) {
		foreach(var quote in quotes) {
			AddInner(quote);
		}
	}

	private void RemoveOldQuotes() {
		// With 100 requested and a threshold of 1.5 the limit is 150; at 160 quotes the oldest 60
		// are examined and only those marked InDatabase are removed.
		int maxNumberOfQuotes = Convert.ToInt32(m_RequestedNumberOfQuotes * AppSettingsStore.Instance.UserTickerDataSettings.MaxQuotesPercentThreshold);
		if(m_DataCollection.Count > maxNumberOfQuotes) {
			var everyQuote = m_DataCollection.Values.AsReusable();
			for(int i = 0; i < everyQuote.Count - m_RequestedNumberOfQuotes; i++) {
				if(everyQuote[i].QuoteStatus == QuoteStatus.InDatabase) {
					m_DataCollection.Remove(everyQuote[i].DateTime);
				}
			}
			SetMainDateRange();
			UpdateSecondaryDateRange();
		}
	}

	private void ApplyAutoCorrectionIfNotApplied()
	{
		if(!m_AutoCorrectionEnabled) {
			IEnumerable<TIOHLCV> quotes = m_HistoricalDataFilter(m_TickerName, m_RequestedNumberOfQuotes);
			AddRangeInner(quotes);
			SetMainDateRange();
			// The secondary range now follows the main range alone, until UpdateSecondaryDateRange
			// brings the database range back in.
			m_SecondaryDateRange = m_MainDateRange;
			m_AutoCorrectionEnabled = true;
		}
	}

	private bool SecondaryDateRangeEmpty() {
		return !m_SecondaryDateRange.IsOrdered(false);
	}

	private void ClearValuesCache()
	{
		m_ValuesCache.Clear();
	}

	private void InvalidateValuesCache()
	{
		m_ValuesCache.Invalidate();
	}

	private QuoteSnapshot<TIOHLCV> OnGetValues(int page) {
		// ToList hands the snapshot its own list of the current values, together with the
		// secondary range.
		return new QuoteSnapshot<TIOHLCV>(page, m_SecondaryDateRange, m_DataCollection.Values.ToList());
	}
}
