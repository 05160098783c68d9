using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using CsvHelper;
using CsvHelper.Configuration;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Core.Plugin.Standard;
using PortfolioManager.DataFeed.Plugin.Yahoo;
using PortfolioManager.DataFeed.Plugin.Yahoo.YahooEndOfDay;
using PortfolioManager.TickerDataUtil.Quote;

/// <summary>
/// Class that defines an "EndOfDay DataFeed Plugin" for Yahoo Finance.
/// </summary>
public sealed class YahooEndOfDayFeed : EndOfDayDataFeedBase
{
    /// <summary>
    /// The url.
    /// </summary>
    private readonly UriTemplate _uriTemplate = new UriTemplate("?s={symbol}&a={StartDateNumMinus1}&b={StartDateNum}&c={StartDateYear}&d={EndDateNumMinus1}&e={EndDateNum}&f={EndDateYear}&g=d&ignore=.csv");

    /// <summary>
    /// The base uri.
    /// </summary>
    private readonly Uri _baseUri = new Uri("https://ichart.yahoo.com/table.csv");

    /// <summary>
    /// The web client.
    /// </summary>
    private readonly WebClient _webClient;

    /// <summary>
    /// The configuration.
    /// </summary>
    private readonly CsvHelper.Configuration.Configuration _configuration;

    /// <summary>
    /// Initializes a new instance of the <see cref="YahooEndOfDayFeed"/> class.
    /// </summary>
    public YahooEndOfDayFeed()
    {
        // The client is created once and reused by every GetQuotes call on this instance.
        _webClient = new WebClient();
        _configuration = new CsvHelper.Configuration.Configuration();
        // The record map decides which CSV columns fill YahooEndOfDayRecord, so header names in
        // the download must match it.
        _configuration.RegisterClassMap<YahooEndOfDayRecordMap>();
        _configuration.HasHeaderRecord = true;
        // Blank lines in the download are skipped instead of being read as records.
        _configuration.ShouldSkipRecord = record => Array.TrueForAll(record, string.IsNullOrEmpty);
        _configuration.TrimOptions = TrimOptions.Trim;
    }

    /// <summary>
    /// Gets the ID.
    /// </summary>
    public static string ID { get { return "011B2F14-ACAD-412F-9144-825D5375E966"; } }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public static string Name { get { return "Yahoo Finance Market"; } }

    /// <summary>
    /// Gets the version.
    /// </summary>
    public static string Version { get { return "1.2"; } }

    /// <summary>
    /// Gets the author.
    /// </summary>
    public static string Author { get { return "Muhammad Soltetia Garnodex"; } }

    /// <summary>
    /// Gets the settings.
    /// </summary>
    /// <returns>The settings needed for the Yahoo Finance Market Data Feed.</returns>
    public static IDataFeedSettings GetSettings()
    {
        DataFeedSettings<YahooEndOfDayFeed> settings = new DataFeedSettings<YahooEndOfDayFeed>(CustomizationKind.Simple);
        SettingsRegistry<YahooEndOfDayFeed> registry = settings.GetSimpleSettings();
        YahooFinanceMarket[] markets = YahooMarketCatalog.GetMarkets();
        // Calls GetMarkets a second time; the default is the first market listed, or null when the
        // catalog is empty.
        YahooFinanceMarket defaultMarket = CollectionHelpers.ArrayFirstOrDefault<YahooFinanceMarket>(YahooMarketCatalog.GetMarkets());
        // The market choice is read and written through GetMarket and SetMarket, and each market
        // is shown and keyed by its MarketName.
        registry.AddSelectItemSetting<YahooFinanceMarket>(
            "-q- MESC -fd-6- V-Compact -sd-2- -ch- -cd-\"" +
            "$.-fd-$D/$M/$Y -ds-,,, -fm-3- -em-3- -ex- -e-",
            "-Details -M-7 portfolio fund value-}",
            "Market",
            feed => feed.GetMarket(),
            (feed, market) => feed.SetMarket(market),
            markets,
            defaultMarket,
            market => market.MarketName,
            market => market.MarketName);
        return settings;
    }

    /// <summary>
    /// The market.
    /// </summary>
    private YahooFinanceMarket _market;

    /// <summary>
    /// Gets the market.
    /// </summary>
    /// <returns>The selected market.</returns>
    public YahooFinanceMarket GetMarket()
    {
        return _market;
    }

    /// <summary>
    /// Sets the market.
    /// </summary>
    /// <param name="market">The market.</param>
    private void SetMarket(YahooFinanceMarket market)
    {
        _market = market;
    }

    /// <summary>
    /// The get quotes.
    /// </summary>
    /// <param name="security">Security requiring data.</param>
    /// <param name="quoteType">The quote type.</param>
    /// <param name="startDate">The start date.</param>
    /// <param name="endDate">The end date.</param>
    /// <returns>Returns the quotes.</returns>
    public override IOpenInterestQuote[] GetQuotes(InstrumentBase security, OptionalValue<IOpenInterestQuote> quoteType, DateTime startDate, DateTime endDate)
    {
        NameValueCollection customValues = new NameValueCollection();
        // The market's ticker suffix is appended here; the template binding URL-encodes the
        // symbol, suffix included.
        customValues.Add("symbol", security.Symbol + GetMarket().TickerSymbolSuffix);
        // The day is passed as is, with no offset.
        customValues.Add("StartDateNum", (startDate.Day).ToString(CultureInfo.InvariantCulture));
        // The month parameters are zero based: a start date of 5 March 2015 binds a=2, b=5,
        // c=2015.
        customValues.Add("StartDateNumMinus1", (startDate.Month - 1).ToString(CultureInfo.InvariantCulture));
        customValues.Add("StartDateYear", startDate.Year.ToString(CultureInfo.InvariantCulture));
        customValues.Add("EndDateNum", (endDate.Day).ToString(CultureInfo.InvariantCulture));
        customValues.Add("EndDateNumMinus1", (endDate.Month - 1).ToString(CultureInfo.InvariantCulture));
        customValues.Add("EndDateYear", endDate.Year.ToString(CultureInfo.InvariantCulture));

        // The template's placeholder names must match these keys exactly or binding fails.
        Uri yahooEodDataDownloadUri = _uriTemplate.BindByName(_baseUri, customValues);

        string unparsedCsvFile;

        try
        {
            // A WebException yields an empty array rather than an error; any other exception from
            // the download or from parsing reaches the caller.
            unparsedCsvFile = _webClient.DownloadString(yahooEodDataDownloadUri);
        }
        catch (WebException)
        {
            return new IOpenInterestQuote[] { };
        }

        CsvReader csvReader = new CsvReader(new StringReader(unparsedCsvFile), _configuration);
        List<IOpenInterestQuote> quotesList = new List<IOpenInterestQuote>();

        while (csvReader.Read())
        {
            YahooEndOfDayRecord yahooEndOfDayRecord = csvReader.GetRecord<YahooEndOfDayRecord>();

            // The record date is converted to UTC with the market time zone only when
            // a market is set; otherwise it is used as read. The fields passed as
            // 0 are not filled from the download.
            EndOfDayQuote eodQuote = new EndOfDayQuote(yahooEndOfDayRecord.Close, yahooEndOfDayRecord.Open, yahooEndOfDayRecord.High, yahooEndOfDayRecord.Low, yahooEndOfDayRecord.Volume, 0, MarketInfo.HasValue() ? TimeZoneInfo.ConvertTimeToUtc(yahooEndOfDayRecord.Date, MarketInfo.Value.TimeZoneInfo) : yahooEndOfDayRecord.Date, 0, 0, QuoteStatus.New);
            quotesList.Add(eodQuote);
        }

        return quotesList.ToArray();
    }

}
