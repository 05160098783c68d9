/*
 * Data-feed plugin that looks up descriptive and dividend data for one stock symbol from a Yahoo
 * web endpoint. GetSettings registers a single market choice, whose getter and setter go through
 * GetMarket and SetMarket, and the chosen market's ticker suffix is appended to each requested
 * symbol. GetTickerInfoData binds the symbol into a URI template, downloads the response as text,
 * parses it as header-less CSV using the configuration built in the constructor, and maps the
 * first record onto a DividendInfoData.
 */
using CsvHelper.Configuration;
using System;
using System.Net;
using System.Text;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Plugin.Yahoo;
using YahooStockInfoRecord = PortfolioManager.DataFeed.Plugin.Yahoo.YahooStockInfoData.YahooStockInfoRecord;

public sealed class YahooFinanceFeed : PortfolioManager.DataFeed.Core.Plugin.Standard.TickerInfoDataDataFeedBase
{
    private readonly CsvHelper.Configuration.Configuration csvConfiguration;
    private readonly UriTemplate uriTemplate;
    private readonly Uri baseUri;
    private readonly WebClient webClient;
    private YahooFinanceMarket market;

    public YahooFinanceFeed()
    {
        this.webClient = new System.Net.WebClient();
        this.uriTemplate = new System.UriTemplate("stockList/{symbol}/info");
        this.baseUri = new System.Uri("https://query.yahooapis.com/v1/public/yql");
        this.csvConfiguration = new CsvHelper.Configuration.Configuration();
        // Rows are parsed by position through the registered class map. A row whose fields are all
        // null or empty, such as a blank trailing line, is skipped, and each field is trimmed
        // before conversion.
        this.csvConfiguration.RegisterClassMap<YahooStockInfoRecordMap>();
        this.csvConfiguration.HasHeaderRecord = false;
        this.csvConfiguration.ShouldSkipRecord = record => System.Array.TrueForAll(record, string.IsNullOrEmpty);
        this.csvConfiguration.TrimOptions = CsvHelper.Configuration.TrimOptions.Trim;
    }


    /// <summary>
    /// Static identity values describing the plugin; FeedId joins a namespace and a type name with
    /// a double-colon separator.
    /// </summary>
    public static string FeedId
    {
        get { return "PortfolioManager.DataFeed.Plugin.Yahoo::YahooStockInfoData"; }
    }
    public static string Name
    {
        get { return "Yahoo delayed stock info data"; }
    }
    public static string Version
    {
        get { return "1.0.0.0"; }
    }
    public static string Author
    {
        get { return "Dr. rer. nat. Jordan Sample"; }
    }

    public static PortfolioManager.DataFeed.Core.Plugin.Setting.IDataFeedSettings GetSettings()
    {
        // Builds simple-customization settings with one select item that lists every catalog
        // market and defaults to the first one returned; markets are both shown and identified by
        // MarketName.
        var ds = new DataFeedSettings<YahooFinanceFeed>(CustomizationKind.Simple);
        SettingsRegistry<YahooFinanceFeed> registry = ds.GetSimpleSettings();
        YahooFinanceMarket[] markets = YahooMarketCatalog.GetMarkets();
        YahooFinanceMarket defaultMarket = CollectionHelpers.ArrayFirstOrDefault<YahooFinanceMarket>(YahooMarketCatalog.GetMarkets());
        registry.AddSelectItemSetting<YahooFinanceMarket>(
            "Yahoo specific settings",
            StringResolver.GetString(-997511850),
            StringResolver.GetString(-997511911),
            feed => feed.GetMarket(),
            (feed, value) => feed.SetMarket(value),
            markets,
            defaultMarket,
            value => value.MarketName,
            value => value.MarketName);

        return ds;
    }

    public YahooFinanceMarket GetMarket()
    {
        return this.market;
    }

    /// <summary>
    /// Private; in the shown code it is reached only through the setter lambda registered in
    /// GetSettings.
    /// </summary>
    private void SetMarket(YahooFinanceMarket value)
    {
        this.market = value;
    }
    public override OptionalValue<IDescribedTicker> GetTickerInfoData(InstrumentBase searchParameter)
    {
        // Only StockInfoController parameters are handled; any other parameter gets an empty
        // result and no request is made.
        if (!(searchParameter is StockInfoController))
            return (OptionalValue<IDescribedTicker>)ResultFactory.Empty();

        // parameter: environment for constructing the complete request uri
        System.Collections.Specialized.NameValueCollection template_parameter = new System.Collections.Specialized.NameValueCollection();
        // For symbol ABC and a market suffix of .XY, the bound value is ABC.XY.
        template_parameter.Add("symbol", $"{searchParameter.Symbol}{this.GetMarket().TickerSymbolSuffix}");

        // fetch the data
        YahooStockInfoRecord stockInfoRecord;
        // BindByName fills the {symbol} placeholder and resolves the template against the base
        // URI, escaping the value as it binds it.
        var request_uri = this.uriTemplate.BindByName(this.baseUri, template_parameter);

        // parse the data and return it
        var content = new System.IO.StringReader(this.webClient.DownloadString(request_uri));
        var reader = new CsvHelper.CsvReader(content, this.csvConfiguration);
        // Only the first record that is not skipped is used; any later rows are ignored.
        if (reader.Read())
        {
            stockInfoRecord = reader.GetRecord<YahooStockInfoRecord>();

            var yahooStockInfoData = new DividendInfoData();
            yahooStockInfoData.Description = stockInfoRecord.StockName;
            // Optional fields are copied only when the record has them; otherwise the
            // DividendInfoData keeps its own defaults.
            if (stockInfoRecord.DividendRatePerUnit.HasValue)
            {
                yahooStockInfoData.DividendRatePerUnit = stockInfoRecord.DividendRatePerUnit.Value;
            }
            if (stockInfoRecord.ExDividendDate.HasValue)
            {
                yahooStockInfoData.ExDividendDate = stockInfoRecord.ExDividendDate.Value;
            }
            if (stockInfoRecord.DividendPayDate.HasValue)
            {
                yahooStockInfoData.DividendPayDate = stockInfoRecord.DividendPayDate.Value;
            }

            return ResultFactory.Success<IDescribedTicker>(yahooStockInfoData);
        }

        // The data-feed plugin does not provide valid data for the given symbol/isin.
        // Maybe the symbol is not supported or the feed is not reachable.
        throw new FeedException("Data feed does not provide stock info data.");
    }
}
