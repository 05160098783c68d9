/*
 * Fetches a quote CSV from Yahoo Finance for one instrument and turns its usable rows into tick
 * quotes. The market chosen through GetSettings adds its ticker suffix to the symbol, and the base
 * class's MarketInfo, when present, sets the time zone used for conversion to UTC. The constructor
 * builds one WebClient, URI template and CSV configuration that every GetTicks call reuses.
 */
using CsvHelper.Configuration;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Core.Plugin.Standard;
using PortfolioManager.DataFeed.Plugin.Yahoo;
using PortfolioManager.DataFeed.Plugin.Yahoo.YahooTick;
using PortfolioManager.TickerDataUtil.Quote;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using CsvHelper;

public sealed class YahooTickDataFeed : TickDataFeedBase
{
    readonly UriTemplate _uriTemplate;
    readonly Uri _baseUri;

    readonly CsvHelper.Configuration.Configuration _csvConfiguration;

    readonly WebClient _webClient;

    /// <summary>
    /// GetTicks reads this market's TickerSymbolSuffix, so a market must be set through the
    /// settings before ticks are fetched.
    /// </summary>
    YahooFinanceMarket _yahooFinanceMarket;

    public static string ID => "21da4fb6-c6f9-42b8-998f-7fc875163b41";
    public static string Name => "Yahoo";
    public static string Version => "2017-07-24"; 
    public static string Author => "Jan Muster";

    public YahooTickDataFeed() : base()
    {
        _webClient = new WebClient();
        _uriTemplate = new UriTemplate("quote/download/{?s}");
        _baseUri = new Uri("http://finance.yahoo.com");

        _csvConfiguration = new CsvHelper.Configuration.Configuration();

        _csvConfiguration.RegisterClassMap<YahooTickRecordMap>();

        // The response is read with no header row, so every row is data and goes through
        // YahooTickRecordMap.
        _csvConfiguration.HasHeaderRecord = false;
        // A row is skipped only when every one of its fields is null or empty.
        _csvConfiguration.ShouldSkipRecord = record => Array.TrueForAll(record, string.IsNullOrEmpty);
        _csvConfiguration.TrimOptions = TrimOptions.Trim;
    }

    public static IDataFeedSettings GetSettings()
    {
        var setting = new DataFeedSettings<YahooTickDataFeed>(CustomizationKind.Simple);

        var simpleSettings = setting.GetSimpleSettings();

        // The select setting lists the catalog markets, defaults to the catalog's first market,
        // shows and keys each one by MarketName, and reads and writes the choice through GetMarket
        // and SetMarket.
        simpleSettings.AddSelectItemSetting("Settings", "Yahoo Finance", "DataFeed",
             plugin => plugin.GetMarket(), (plugin, market) => plugin.SetMarket(market),
             YahooMarketCatalog.GetMarkets(),
             CollectionHelpers.ArrayFirstOrDefault(YahooMarketCatalog.GetMarkets()),
             x => x.MarketName,
             market => market.MarketName);

        return setting;
    }

    public YahooFinanceMarket GetMarket()
    {
        return _yahooFinanceMarket;
    }

    private void SetMarket(YahooFinanceMarket market)
    {
        _yahooFinanceMarket = market;
    }

    public override IQuote[] GetTicks(InstrumentBase symbol, OptionalValue<IQuote> lastTick, DateTime start, DateTime end)
    {
        var query = new NameValueCollection();

        // For example, symbol "ABC" with market suffix ".DE" gives the query value "ABC.DE".
        query.Add("s", symbol.Symbol + GetMarket().TickerSymbolSuffix);

        var requestUri = _uriTemplate.BindByName(_baseUri, query);

        using (var stringReader = new StringReader(_webClient.DownloadString(requestUri)))
        using (var csv = new CsvReader(stringReader, _csvConfiguration))
        {
            var ticks = new List<IQuote>();

            while (csv.Read())
            {
                var record = csv.GetRecord<YahooTickRecord>();

                // Rows that lack either the last price or its time are dropped without error.
                if (record.Last.HasValue && record.LastDateTime.HasValue)
                {
                    // Only the single previously known tick is checked: a row with exactly its
                    // time is skipped, so that tick is not returned again.
                    if (lastTick.HasValue() && lastTick.Value.DateTime == record.LastDateTime.Value)
                    {
                        continue; // keine Duplikate, treten sporadisch auf.
                    }

                    var last = record.Last.Value;

                    var lastSize = record.LastSize ?? 0;

                    var bid = record.Bid ?? 0;

                    var bidSize = record.BidSize ?? 0;

                    var ask = record.Ask ?? 0;

                    var askSize = record.AskSize ?? 0;

                    var volume = record.Volume;

                    // With market info, the record time is treated as local to that market's time
                    // zone and converted to UTC; without it, the time is used unchanged.
                    DateTime dateTime = !MarketInfo.HasValue() ? record.LastDateTime.Value : TimeZoneInfo.ConvertTimeToUtc(record.LastDateTime.Value, MarketInfo.Value.TimeZoneInfo);

                    IQuote tick = new TickQuote(
                        last,
                        lastSize,
                        bid,
                        bidSize,
                        ask,
                        askSize,
                        volume,
                        dateTime,
                        0,
                        0,
                        QuoteStatus.New
                    );

                    ticks.Add(tick);
                }
            }

            // Ticks keep the CSV row order, and an empty or fully filtered response gives an empty
            // array.
            return ticks.ToArray();
        }
    }
}
