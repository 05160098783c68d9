/*
 * Maps a ticker key to one data file for each quote kind (end-of-day, realtime, tick) and routes
 * reads, queries, deletes and saves for that kind through the series that the DataAccess singleton
 * returns for that file. Each operation first builds the path from the current app settings, asks
 * DataAccess for the matching series, and then calls one method on it. ClearQuotes dispatches each
 * TickerQuotesType to the matching delete method. The save methods append only quotes still marked
 * New and then mark those quotes InDatabase.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;

/// <summary>
/// Has only static members and no fields, so all state lives in AppSettingsStore and DataAccess,
/// and the settings are read again on every call.
/// </summary>
public sealed class TickerDataStore
{
    /// <summary>
    /// Joins the expanded ticker data directory, the end-of-day subdirectory setting, and a file
    /// name made by filling a format string from StringResolver with the ticker's Oid. The result
    /// stays under the ticker data directory only while the subdirectory setting is a relative
    /// path, because Path.Combine drops earlier parts when a later part is rooted.
    /// </summary>
    public static string GetEndOfDayFilePath( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        return Path.Combine( path1: AppSettingsStore.Instance.UserTickerDataSettings.GetExpandedTickerDataDirectoryPath( ),
                             path2: AppSettingsStore.Instance.DeveloperTickerDataSettings.EndOfDayTickerDataSubdirectory,
                             path3: string.Format(format: StringResolver.GetString( -997515425 ),
                                                  arg0:   tickerBaseObject.Oid) );
    }

    /// <summary>
    /// Uses the same root and file name as GetEndOfDayFilePath, and only the subdirectory setting
    /// differs, so one ticker's files for all three kinds share the same name.
    /// </summary>
    public static string GetRealtimeFilePath( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        return Path.Combine( path1: AppSettingsStore.Instance.UserTickerDataSettings.GetExpandedTickerDataDirectoryPath( ),
                             path2: AppSettingsStore.Instance.DeveloperTickerDataSettings.RealtimeTickerDataSubdirectory,
                             path3: string.Format(format: StringResolver.GetString( -997515425 ),
                                                  arg0:   tickerBaseObject.Oid) );
    }

    /// <summary>
    /// Same scheme as the other two path methods, placed under the tick subdirectory setting.
    /// </summary>
    public static string GetTickFilePath( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        return Path.Combine( path1: AppSettingsStore.Instance.UserTickerDataSettings.GetExpandedTickerDataDirectoryPath( ),
                             path2: AppSettingsStore.Instance.DeveloperTickerDataSettings.TickTickerDataSubdirectory,
                             path3: string.Format(format: StringResolver.GetString( -997515425 ),
                                                  arg0:   tickerBaseObject.Oid) );
    }

    /// <summary>
    /// Returns the series' GetLatestRange result as an ITimeValidator, whereas QueryEndOfDayQuotes
    /// returns the latest items as a typed list.
    /// </summary>
    public static ITimeValidator ReadEndOfDayQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFilePath = GetEndOfDayFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetEndOfDaySeries( quoteFilePath ).GetLatestRange( count );
    }

    public static ITimeValidator ReadRealtimeQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFilePath = GetRealtimeFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetRealtimeSeries( quoteFilePath ).GetLatestRange( count );
    }

    public static ITimeValidator ReadTickQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFilePath = GetTickFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetTickSeries( quoteFilePath ).GetLatestRange( count );
    }

    /// <summary>
    /// Reads from the same file as ReadEndOfDayQuotes, but returns the latest count items as
    /// IOpenInterestQuote objects.
    /// </summary>
    public static List<IOpenInterestQuote> QueryEndOfDayQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFileDirectory = GetEndOfDayFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetEndOfDaySeries( quoteFileDirectory ).GetLatestItems<IOpenInterestQuote>( count );
    }

    public static List<IRealtimeQuote> QueryRealtimeQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFileDirectory = GetRealtimeFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetRealtimeSeries( quoteFileDirectory ).GetLatestItems<IRealtimeQuote>( count );
    }

    public static List<IQuote> QueryTickQuotes( ModelKey<TickerBaseObject> tickerBaseObject, int count )
    {
        var quoteFileDirectory = GetTickFilePath( tickerBaseObject: tickerBaseObject );
        return DataAccess.GetInstance( ).GetTickSeries( quoteFileDirectory ).GetLatestItems<IQuote>( count );
    }

    /// <summary>
    /// Clears only the end-of-day series for this ticker, so its realtime and tick files are left
    /// as they were.
    /// </summary>
    public static void DeleteEndOfDayQuotes( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        var quoteFileDirectory = GetEndOfDayFilePath( tickerBaseObject: tickerBaseObject );
        DataAccess.GetInstance( ).GetEndOfDaySeries( quoteFileDirectory )
                                 .Clear( );
    }

    public static void DeleteRealtimeQuotes( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        var quoteFileDirectory = GetRealtimeFilePath( tickerBaseObject: tickerBaseObject );
        DataAccess.GetInstance( ).GetRealtimeSeries( quoteFileDirectory )
                                 .Clear( );
    }

    public static void DeleteTickQuotes( ModelKey<TickerBaseObject> tickerBaseObject )
    {
        var quoteFileDirectory = GetTickFilePath( tickerBaseObject: tickerBaseObject );
        DataAccess.GetInstance( ).GetTickSeries( quoteFileDirectory )
                                 .Clear( );
    }

    public static void ClearQuotes( ModelKey<TickerBaseObject>    tickerBaseObject,
                                    IEnumerable<TickerQuotesType> quotesTypesToDelete )
    {
        // Deletes run in the order given, so a kind listed twice is cleared twice. If a later
        // value throws, the kinds handled before it are already cleared.
        foreach ( var quotesType in quotesTypesToDelete )
        {
            switch ( quotesType )
            {
                case TickerQuotesType.EndOfDay:
                    DeleteEndOfDayQuotes( tickerBaseObject: tickerBaseObject );
                    break;

                case TickerQuotesType.Realtime:
                    DeleteRealtimeQuotes( tickerBaseObject: tickerBaseObject );
                    break;

                case TickerQuotesType.Tick:
                    DeleteTickQuotes( tickerBaseObject: tickerBaseObject );
                    break;

                // Any value other than EndOfDay, Realtime or Tick stops the loop with an
                // InvalidEnumException.
                default:
                    throw new InvalidEnumException( quotesType,
                                                    "Unexpected TickerQuotesType enumerated value," +
                                                    " TickerQuotesType.UserTicks, ATM, unused!");
            }
        }
    }

    public static void SaveEndOfDayQuotes( ModelKey<TickerBaseObject>        tickerBaseObject,
                                           IReadOnlyList<IOpenInterestQuote> tickerQuotesToSave )
    {
        var quoteFileDirectory = GetEndOfDayFilePath( tickerBaseObject: tickerBaseObject );
        var eodQuotesProvider  = DataAccess.GetInstance( ).GetEndOfDaySeries( quoteFileDirectory );

        // ToList takes a fixed snapshot of the New quotes. Because of it, the status change below
        // applies to exactly the quotes passed to AddRange, and the change cannot alter a deferred
        // Where filter while that filter is being enumerated. For example, five quotes of which
        // two are New append two and mark those same two.
        var quotesToSave = tickerQuotesToSave.Where( predicate: x => x.QuoteStatus == QuoteStatus.New )
                                             .ToList( );
        eodQuotesProvider.AddRange( quotesToSave );
        // Marking happens after AddRange, so if AddRange throws, the quotes stay New and a second
        // call would include them again. After a successful call, saving the same list again
        // appends nothing.
        quotesToSave.ForEach( action: bid => bid.QuoteStatus = QuoteStatus.InDatabase );
    }

    public static void SaveRealtimeQuotes( ModelKey<TickerBaseObject>    tickerBaseObject,
                                           IReadOnlyList<IRealtimeQuote> tickerQuotesToSave )
    {
        var quoteFileDirectory = GetRealtimeFilePath( tickerBaseObject: tickerBaseObject );
        var eodQuotesProvider  = DataAccess.GetInstance( ).GetRealtimeSeries( quoteFileDirectory );

        // Uses the same New-only filter and snapshot as SaveEndOfDayQuotes, applied to the
        // realtime series.
        var quotesToSave = tickerQuotesToSave.Where( predicate: x => x.QuoteStatus == QuoteStatus.New )
                                             .ToList( );
        eodQuotesProvider.AddRange( quotesToSave );
        quotesToSave.ForEach( action: so => so.QuoteStatus = QuoteStatus.InDatabase );
    }

    public static void SaveTickQuotes( ModelKey<TickerBaseObject> tickerBaseObject,
                                       IReadOnlyList<IQuote>      tickerQuotesToSave )
    {
        var quoteFileDirectory = GetTickFilePath( tickerBaseObject: tickerBaseObject );
        var eodQuotesProvider  = DataAccess.GetInstance( ).GetTickSeries( quoteFileDirectory );

        // Uses the same New-only filter and snapshot, applied to the tick series. The status
        // change after AddRange stops a later call from appending these quotes again.
        var quotesToSave = tickerQuotesToSave.Where( predicate: x => x.QuoteStatus == QuoteStatus.New )
                                             .ToList( );
        eodQuotesProvider.AddRange( quotesToSave );
        quotesToSave.ForEach( action: bid => bid.QuoteStatus = QuoteStatus.InDatabase );
    }
}
