/*
 * Collects end-of-day quote requests per ticker and, on Initialize, reads each requested
 * instrument's price bars from data folders on disk, then raises them as quotes. FetchData only
 * records or replaces a request, and Initialize does the actual reading, so data reaches listeners
 * only after both have been called. Two settings drive the folder lookup. When the boolean setting
 * is on, every valid subfolder of the configured directory is searched; when it is off, the
 * directory itself is used. Environment variables in the directory are expanded both when it is
 * validated and when it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PortfolioManager.DataFeed.Core.Plugin.EventDriven;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.TickerDataUtil.Quote;

public sealed class EndOfDayDataFeed : EndOfDayDataFeedBase
{
	private struct FeedRequest
	{
		public DateRange DateRange;

		public InstrumentBase Instrument;
	}

	/// <summary>
	/// Keyed by ticker, so a second FetchData for the same ticker overwrites the first request.
	/// Initialize reads from this dictionary without clearing it.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<TickerObjectId, FeedRequest> requests;

	private bool isEnabled;

	private string directory;

	public EndOfDayDataFeed()
	{
		requests = new System.Collections.Generic.Dictionary<TickerObjectId, FeedRequest>();
	}

	public static string ID => StringResolver.GetString(-997511378);

	public static string Name => StringResolver.GetString(-997511173);

	public static string Version => StringResolver.GetString(-997511189);

	public static string Author => StringResolver.GetString(-997511195);

	/// <summary>
	/// Registers a boolean setting (default false) and a directory string (default empty). Each
	/// setting is bound to this feed through getter and setter lambdas, and the directory is
	/// checked by ValidateDirectory.
	/// </summary>
	public static IDataFeedSettings GetSettings()
	{
		DataFeedSettings<EndOfDayDataFeed> settings = new DataFeedSettings<EndOfDayDataFeed>(CustomizationKind.Simple);
		settings.GetSimpleSettings().AddBooleanSetting(StringResolver.GetString(-997511210), StringResolver.GetString(-997511244), StringResolver.GetString(-997511315), feed => feed.IsEnabled(), (feed, value) => feed.SetEnabled(value), false);
		settings.GetSimpleSettings().AddStringSettingWithCheck(StringResolver.GetString(-997512071), StringResolver.GetString(-997512084), StringResolver.GetString(-997512107), feed => feed.GetDirectory(), (feed, value) => feed.SetDirectory(value), string.Empty, ValidateDirectory);
		return settings;
	}

	/// <summary>
	/// Applies the same folder rule as GetFolders. With the boolean setting on, the check passes if
	/// at least one immediate subfolder is a valid data folder; with it off, the expanded path
	/// itself must be a valid data folder.
	/// </summary>
	private static ValidationResult2 ValidateDirectory(string value, System.Collections.Generic.IReadOnlyDictionary<string, object> settings)
	{
		string path = Environment.ExpandEnvironmentVariables(value);
		// The key is the same resolved string the boolean setting registers with, and the value is
		// unboxed, so the dictionary must hold a bool under that key.
		if ((bool)settings[StringResolver.GetString(-997511315)])
		{
			DirectoryInfo[] directories = new DirectoryInfo(path).GetDirectories();
			for (int i = 0; i < directories.Length; i++)
			{
				if (EntryFolder.IsValidDataFolder(directories[i].FullName))
				{
					return ValidationResult2.CreateEmpty();
				}
			}
			return new ValidationResult2(StringResolver.GetString(-997511351));
		}
		else if (!EntryFolder.IsValidDataFolder(path))
		{
			return new ValidationResult2(StringResolver.GetString(-997511351));
		}
		return ValidationResult2.CreateEmpty();
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	private void SetEnabled(bool value)
	{
		isEnabled = value;
	}

	public string GetDirectory()
	{
		return directory;
	}

	private void SetDirectory(string value)
	{
		directory = value;
	}

	public override void Initialize()
	{
		List<EntryFolder> folders = GetFolders();
		foreach (System.Collections.Generic.KeyValuePair<TickerObjectId, FeedRequest> item in requests)
		{
			using (List<EntryFolder>.Enumerator enumerator = folders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntryFolder current = enumerator.Current;
					// The first folder that contains the symbol wins, and the break stops the
					// search there. A match that yields no quotes in range therefore raises
					// nothing, and later folders are not tried.
					if (current.Contains(item.Value.Instrument.Symbol))
					{
						DataFileReader reader = current.GetItem(item.Value.Instrument.Symbol);
						List<IOpenInterestQuote> value = ReadQuotes(MarketInfo, reader, item.Value.DateRange);
						if (value.Count > 0)
						{
							OnEndOfDayQuotesReceived(item.Key, value.ToArray());
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// The start index comes from FindIndexByDate; with no start date, reading begins at record 0.
	/// A negative result is complemented into the position to start from, for example -4 becomes 3.
	/// Reading then stops at the first bar outside the range, so the records are relied on to be in
	/// timestamp order.
	/// </summary>
	private static List<IOpenInterestQuote> ReadQuotes(OptionalValue<PortfolioManager.Core.MarketInfo> marketInfo, DataFileReader reader, ITimeValidator range)
	{
		List<IOpenInterestQuote> quotes = new List<IOpenInterestQuote>();
		if (reader.GetRecordCount() <= 0)
		{
			return quotes;
		}
		DateTime? start = range.StartDate;
		int index = start.HasValue ? reader.FindIndexByDate(start.Value) : 0;
		for (int i = index < 0 ? ~index : index; i < reader.GetRecordCount(); i++)
		{
			PriceBar bar = reader[i];
			if (!range.IsWithinRange(bar.Timestamp))
			{
				break;
			}
			// The arguments are passed in the order close, open, high, low, volume, change and
			// timestamp, followed by two zero values and the New status.
			IOpenInterestQuote item = new EndOfDayQuote(ToDouble(bar.Close), ToDouble(bar.Open), ToDouble(bar.High), ToDouble(bar.Low), ToDouble(bar.Volume), ToDouble(bar.Change), bar.Timestamp, 0.0, 0.0, QuoteStatus.New);
			quotes.Add(item);
		}
		return quotes;
	}

	/// <summary>
	/// Going through decimal keeps the float's short decimal form. For example, 0.1f cast straight
	/// to double gives 0.100000001490116, but via Convert.ToDecimal it rounds to 0.1 first.
	/// Convert.ToDecimal throws OverflowException for NaN, infinities, or values beyond decimal's
	/// range.
	/// </summary>
	private static double ToDouble(float value)
	{
		return Convert.ToDouble(Convert.ToDecimal(value));
	}

	private string GetExpandedDirectory()
	{
		return Environment.ExpandEnvironmentVariables(GetDirectory());
	}

	private List<EntryFolder> GetFolders()
	{
		List<EntryFolder> folders = new List<EntryFolder>();
		string text = GetExpandedDirectory();
		if (!IsEnabled())
		{
			folders.Add(new EntryFolder(text));
		}
		else
		{
			DirectoryInfo[] directories = new DirectoryInfo(text).GetDirectories();
			foreach (DirectoryInfo directoryInfo in directories)
			{
				if (EntryFolder.IsValidDataFolder(directoryInfo.FullName))
				{
					folders.Add(new EntryFolder(directoryInfo.FullName));
				}
			}
		}
		return folders;
	}

	/// <summary>
	/// Nothing is read here; the request waits in the dictionary until Initialize runs.
	/// </summary>
	public override void FetchData(TickerObjectId ticker, InstrumentBase instrument, DateTime from, DateTime to)
	{
		FeedRequest request = default(FeedRequest);
		request.DateRange = new DateRange(from, to);
		request.Instrument = instrument;
		requests[ticker] = request;
	}
}
