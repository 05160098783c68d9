/*
 * A CsvHelper class map that turns rows of a tick CSV into YahooTickRecord values and parses
 * numbers with the en-US culture. Price and size columns go through a null-aware converter that
 * treats a token from StringResolver as missing. Volume uses the default converter with en-US.
 * LastDateTime is built from two raw fields joined and parsed with an exact format.
 */
using System;
using System.Globalization;

using PortfolioManager.DataFeed.Plugin.Yahoo;
using PortfolioManager.DataFeed.Plugin.Yahoo.YahooTick;

using CsvHelper;
using CsvHelper.Configuration;


/// <summary>
/// Maps the columns of a tick file to tick records.
/// </summary>
public sealed class YahooTickRecordMap : ClassMap<YahooTickRecord>
{
    /// <summary>
    /// Fixes the decimal separator and the AM/PM designators regardless of the machine's culture.
    /// </summary>
    private static readonly CultureInfo _YahooTickCultureInfo = CultureInfo.CreateSpecificCulture("en-US");

    /// <summary>
    /// Initializes a new instance of the YahooTickRecordMap class.
    /// </summary>
    public YahooTickRecordMap()
        : base()
    {
        // The same null token is given to both converters and to ParseLastDateTime.
        NullAwareTypeConverter nullableDoubleConverter = new NullAwareTypeConverter(typeof(double?), new string[] { StringResolver.GetString(-997508176) });
        NullAwareTypeConverter nullableDateTimeConverter = new NullAwareTypeConverter(typeof(DateTime?), new string[] { StringResolver.GetString(-997508176) });

        this.Map(r => r.Last)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        this.Map(r => r.LastSize)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        this.Map(r => r.Ask)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        this.Map(r => r.AskSize)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        this.Map(r => r.Bid)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        this.Map(r => r.BidSize)
            .TypeConverter(nullableDoubleConverter)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);


        this.Map(r => r.Volume)
            .TypeConverterOption.CultureInfo(_YahooTickCultureInfo);

        // The value comes from fields 7 and 8 of the raw row rather than from a single mapped
        // column.
        this.Map(r => r.LastDateTime)
           .TypeConverter(nullableDateTimeConverter)
           .ConvertUsing(a => ParseLastDateTime(a, StringResolver.GetString(-997508176)));
    }

    private static DateTime? ParseLastDateTime(IReaderRow row, string nullToken)
    {
        string date;
        string time;
        // Null is returned if either field is absent, empty or equal to the null token.
        if (!row.TryGetField(7, out date) || !row.TryGetField(8, out time)
            || string.IsNullOrEmpty(date) || string.IsNullOrEmpty(time)
            || date == nullToken || time == nullToken)
        {
            return null;
        }

        // The time "4:00:00 PM" matches "h:mm:ss tt" and gives hour 16; any other shape makes
        // ParseExact throw FormatException, which fails the row.
        return DateTime.ParseExact($"{date} {time}", "MM/dd/yyyy h:mm:ss tt", _YahooTickCultureInfo);
    }
}
