/*
 * CsvHelper class map for Yahoo stock info records. StockName is mapped directly, while the
 * dividend rate and both dividend dates go through null-aware converters for nullable types, each
 * given the same resolved string list. Parsing uses a fixed en-US culture, and both dates share
 * one format string.
 */
using System;
using System.Globalization;
using CsvHelper.Configuration;
using PortfolioManager.DataFeed.Plugin.Yahoo;

public sealed class YahooStockInfoRecordMap : ClassMap<PortfolioManager.DataFeed.Plugin.Yahoo.YahooStockInfoData.YahooStockInfoRecord>
{
    /// <summary>
    /// A fixed culture keeps decimal separators and date parsing the same whatever the machine's
    /// current culture is.
    /// </summary>
    private static readonly CultureInfo _cultureInfo = CultureInfo.CreateSpecificCulture("EN-US");

    public YahooStockInfoRecordMap()
    {
        // Separate converter instances are needed because each converter is bound to one target
        // type, decimal? or DateTime?.
        var decimalConverter = new NullAwareTypeConverter(typeof(decimal?), new[] { StringResolver.GetString(-997508176) });
        var dateConverter = new NullAwareTypeConverter(typeof(DateTime?), new[] { StringResolver.GetString(-997508176) });

        Map(m => m.StockName);
        Map(m => m.DividendRatePerUnit).TypeConverter(decimalConverter).TypeConverterOption.CultureInfo(_cultureInfo);
        Map(m => m.ExDividendDate).TypeConverter(dateConverter).TypeConverterOption.CultureInfo(_cultureInfo).TypeConverterOption.Format(StringResolver.GetString(-997508182));
        Map(m => m.DividendPayDate).TypeConverter(dateConverter).TypeConverterOption.CultureInfo(_cultureInfo).TypeConverterOption.Format(StringResolver.GetString(-997508182));
    }
}
