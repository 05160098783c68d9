/*
 * Schedules data-feed downloads per feed group. Register turns each feed's settings into a closure
 * that scans the host's instrument map for tickers on the feed's market and enqueues download
 * requests on the host's shared request queue. Automatic realtime and tick feeds are driven by
 * market-hours timers, and automatic end-of-day and ticker-info feeds wait for
 * RunAutomaticActions. Every registered feed, manual or not, can also be fired on demand through
 * RunAction. The three dictionaries share one key per feed group and are kept in step by Register,
 * Unregister and ClearAll.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using System.Windows.Threading;
using CsvHelper.Configuration;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

public sealed class DataFeedScheduler : UserViewModelBase, IDisposable
{
    /// <summary>
    /// Set once by Dispose; every public member except Dispose checks it through ThrowIfDisposed.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Holds every registered feed group, manual or automatic, with the action RunAction fires. A
    /// key here means the group is registered, so Register skips keys already present.
    /// </summary>
    private readonly Dictionary<DataFeedGroupKey, Action> actions;
    /// <summary>
    /// Holds entries only for automatic realtime and tick feeds, each built with the market's time
    /// zone and trading hours.
    /// </summary>
    private readonly Dictionary<DataFeedGroupKey, MarketHoursTimer> timers;
    /// <summary>
    /// Holds automatic end-of-day and ticker-info feeds, which RunAutomaticActions runs together.
    /// Register puts a key into at most one of this map and timers.
    /// </summary>
    private readonly Dictionary<DataFeedGroupKey, Action> automaticActions;

    public DataFeedScheduler(ModelKey<UserObject> user, Dispatcher dispatcher, IDataFeedHost host) : base(host, user, dispatcher)
    {
        timers = new Dictionary<DataFeedGroupKey, MarketHoursTimer>();
        automaticActions = new Dictionary<DataFeedGroupKey, Action>();
        actions = new Dictionary<DataFeedGroupKey, Action>();
    }

    /// <summary>
    /// Builds the end-of-day action. The market filter runs at every call, so tickers added to or
    /// removed from the shared map after registration are seen. A ticker qualifies only when its
    /// service is flagged, its tracker is active and its data is not up to date for the validator
    /// taken from the quotes' date range. Each qualifying ticker yields one request per missing
    /// range.
    /// </summary>
    private static Action CreateEndOfDayAction(DataFeedGroupKey feedKey, MarketObjectWrapper market, IReadOnlyDictionary<TickerObjectId, ClientContext> instruments, ConcurrentQueue<DownloadRequest> pendingUpdates)
    {
        return () =>
        {
            foreach (KeyValuePair<TickerObjectId, ClientContext> pair in instruments.Where(item => (ModelKey<MarketObject>)item.Value.GetContext() == (ModelKey<MarketObject>)market))
            {
                CurrencyRatePair ratePair = pair.Value.GetChannel().GetEndOfDayQuotes().GetDateRange();
                ServiceContainer services = pair.Value.GetSession();
                if (services.GetEndOfDayService().IsFlagged() && !services.GetEndOfDayService().IsUpToDate((ITimeValidator)ratePair.GetBaseRate()) && services.GetEndOfDayService().GetTracker().IsActive())
                {
                    foreach (ITimeValidator range in services.GetEndOfDayService().GetMissingRanges((ITimeValidator)ratePair.GetBaseRate()))
                    {
                        // Only ordered ranges become requests; other ranges are dropped without
                        // notice. The tracker gains a reference before the request is queued, so
                        // it already holds that reference by the time a consumer can dequeue the
                        // request.
                        if (range.IsOrdered(true))
                        {
                            DownloadRequest request = DownloadRequest.CreateEndOfDayRequest(feedKey, pair.Key, services.GetEndOfDayService().GetTracker(), range.StartDate.Value, range.EndDate.Value);
                            services.GetEndOfDayService().GetTracker().AddReference();
                            pendingUpdates.Enqueue(request);
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the ticker-info action. It makes one request per ticker on this market whose
    /// ticker-info service is flagged and whose tracker is active, with no date range.
    /// </summary>
    private static Action CreateTickerInfoAction(DataFeedGroupKey feedKey, MarketObjectWrapper market, IReadOnlyDictionary<TickerObjectId, ClientContext> instruments, ConcurrentQueue<DownloadRequest> pendingUpdates)
    {
        return () =>
        {
            foreach (KeyValuePair<TickerObjectId, ClientContext> pair in instruments.Where(item => (ModelKey<MarketObject>)item.Value.GetContext() == (ModelKey<MarketObject>)market))
            {
                ServiceContainer services = pair.Value.GetSession();
                if (services.GetTickerInfoService().IsFlagged() && services.GetTickerInfoService().GetTracker().IsActive())
                {
                    DownloadRequest request = DownloadRequest.CreateTickerInfoRequest(feedKey, pair.Key, services.GetTickerInfoService().GetTracker());
                    services.GetTickerInfoService().GetTracker().AddReference();
                    pendingUpdates.Enqueue(request);
                }
            }
        };
    }

    /// <summary>
    /// Realtime and tick builders return TimerCallbacks so the same delegate can drive a
    /// MarketHoursTimer. The state argument is ignored, which lets Register wrap the callback as an
    /// Action that passes null.
    /// </summary>
    private static TimerCallback CreateRealtimeCallback(DataFeedGroupKey feedKey, MarketObjectWrapper market, IReadOnlyDictionary<TickerObjectId, ClientContext> instruments, ConcurrentQueue<DownloadRequest> pendingUpdates)
    {
        return state =>
        {
            foreach (KeyValuePair<TickerObjectId, ClientContext> pair in instruments.Where(item => (ModelKey<MarketObject>)item.Value.GetContext() == (ModelKey<MarketObject>)market))
            {
                ServiceContainer services = pair.Value.GetSession();
                if (services.GetRealtimeService().IsFlagged() && services.GetRealtimeService().GetTracker().IsActive())
                {
                    DownloadRequest request = DownloadRequest.CreateRealtimeRequest(feedKey, pair.Key, services.GetRealtimeService().GetTracker());
                    services.GetRealtimeService().GetTracker().AddReference();
                    pendingUpdates.Enqueue(request);
                }
            }
        };
    }

    /// <summary>
    /// Works like the realtime callback, but reads each session's tick service and creates tick
    /// requests.
    /// </summary>
    private static TimerCallback CreateTickCallback(DataFeedGroupKey feedKey, MarketObjectWrapper market, IReadOnlyDictionary<TickerObjectId, ClientContext> instruments, ConcurrentQueue<DownloadRequest> pendingUpdates)
    {
        return state =>
        {
            foreach (KeyValuePair<TickerObjectId, ClientContext> pair in instruments.Where(item => (ModelKey<MarketObject>)item.Value.GetContext() == (ModelKey<MarketObject>)market))
            {
                ServiceContainer services = pair.Value.GetSession();
                if (services.GetTickService().IsFlagged() && services.GetTickService().GetTracker().IsActive())
                {
                    DownloadRequest request = DownloadRequest.CreateTickRequest(feedKey, pair.Key, services.GetTickService().GetTracker());
                    services.GetTickService().GetTracker().AddReference();
                    pendingUpdates.Enqueue(request);
                }
            }
        };
    }

    /// <summary>
    /// Converts the interval from seconds to milliseconds, so 30 becomes 30000, and stores the new
    /// timer under the key.
    /// </summary>
    private void StartTimer(DataFeedGroupKey key, IDataFeedSettings settings, TimerCallback callback)
    {
        int interval = settings.CommonSettings.UpdateIntervalInSeconds * 1000;
        var marketInfo = settings.CommonSettings.MarketInfo;
        MarketHoursTimer timer = new MarketHoursTimer(callback, interval, marketInfo.TimeZoneInfo, (IEnumerable<WeekTimeRange>)marketInfo.MarketTradingHours);
        timers[key] = timer;
    }

    /// <summary>
    /// Registers a feed group once; later calls with the same key do nothing, even if the feed type
    /// or settings have changed. Each case returns, so reaching the throw means the feed type
    /// matched none of the four cases. Manual feeds go only into actions, so only RunAction runs
    /// them.
    /// </summary>
    public void Register(DataFeedGroupKey key, EventDrivenFeedManager feedManager)
    {
        ThrowIfDisposed();
        if (!actions.ContainsKey(key))
        {
            switch (feedManager.DataFeedPluginInfo.ExactDataFeedType)
            {
                case ExactDataFeedType.EndOfDay:
                    Action endOfDayAction = CreateEndOfDayAction(key, feedManager.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, GetHost().GetDataFeedMap(), GetHost().GetRequestQueue());
                    if (!feedManager.DataFeedSettings.CommonSettings.IsManual)
                    {
                        automaticActions[key] = endOfDayAction;
                    }
                    actions[key] = endOfDayAction;
                    return;
                case ExactDataFeedType.Realtime:
                    TimerCallback realtimeCallback = CreateRealtimeCallback(key, feedManager.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, GetHost().GetDataFeedMap(), GetHost().GetRequestQueue());
                    if (!feedManager.DataFeedSettings.CommonSettings.IsManual)
                    {
                        StartTimer(key, feedManager.DataFeedSettings, realtimeCallback);
                    }
                    // Wraps the timer callback so RunAction can fire a realtime update on demand,
                    // even when a timer also drives it.
                    actions[key] = () => realtimeCallback(null);
                    return;
                case ExactDataFeedType.Tick:
                    TimerCallback tickCallback = CreateTickCallback(key, feedManager.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, GetHost().GetDataFeedMap(), GetHost().GetRequestQueue());
                    if (!feedManager.DataFeedSettings.CommonSettings.IsManual)
                    {
                        StartTimer(key, feedManager.DataFeedSettings, tickCallback);
                    }
                    actions[key] = () => tickCallback(null);
                    return;
                case ExactDataFeedType.TickerInfoData:
                    Action tickerInfoAction = CreateTickerInfoAction(key, feedManager.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, GetHost().GetDataFeedMap(), GetHost().GetRequestQueue());
                    if (!feedManager.DataFeedSettings.CommonSettings.IsManual)
                    {
                        automaticActions[key] = tickerInfoAction;
                    }
                    actions[key] = tickerInfoAction;
                    return;
            }
            throw new InvalidEnumException(feedManager.DataFeedPluginInfo.ExactDataFeedType, StringResolver.GetString(-997512671));
        }
    }

    /// <summary>
    /// Registers every entry that is not blocked and whose current feed's plugin type is Standard;
    /// other entries are skipped without logging. Because of Register's duplicate check, repeating
    /// this call leaves keys that are already registered unchanged.
    /// </summary>
    public void RegisterFeeds(LookupTable lookupTable)
    {
        ThrowIfDisposed();
        foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> pair in lookupTable.GetEntries())
        {
            if (pair.Value.IsBlocked())
            {
                continue;
            }
            if (pair.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard)
            {
                Register(pair.Key, pair.Value.GetCurrentFeed());
            }
        }
    }

    /// <summary>
    /// Disposes every timer before clearing the maps, which leaves the scheduler open to new
    /// registrations.
    /// </summary>
    public void ClearAll()
    {
        ThrowIfDisposed();
        foreach (MarketHoursTimer timer in timers.Values)
        {
            timer.Dispose();
        }
        timers.Clear();
        automaticActions.Clear();
        actions.Clear();
    }

    /// <summary>
    /// A key has a timer or an automatic action but never both, so the else branch only clears the
    /// automatic entry. Keys that are not registered are ignored without error.
    /// </summary>
    public void Unregister(DataFeedGroupKey key)
    {
        ThrowIfDisposed();
        MarketHoursTimer timer;
        if (timers.TryGetValue(key, out timer))
        {
            timer.Dispose();
            timers.Remove(key);
        }
        else
        {
            automaticActions.Remove(key);
        }
        actions.Remove(key);
    }

    /// <summary>
    /// Affects only timer-driven feeds. Automatic actions run only when RunAutomaticActions is
    /// called, so pausing does not touch them.
    /// </summary>
    public void PauseAll()
    {
        ThrowIfDisposed();
        foreach (MarketHoursTimer timer in timers.Values)
        {
            timer.Pause();
        }
    }

    public void ResumeAll()
    {
        ThrowIfDisposed();
        foreach (MarketHoursTimer timer in timers.Values)
        {
            timer.Resume();
        }
    }

    /// <summary>
    /// Runs the automatic end-of-day and ticker-info actions one after another on the caller's
    /// thread. An exception thrown by one action stops the rest.
    /// </summary>
    public void RunAutomaticActions()
    {
        ThrowIfDisposed();
        foreach (Action action in automaticActions.Values)
        {
            action();
        }
    }

    /// <summary>
    /// A key that is not registered is logged as info rather than thrown, so the caller cannot tell
    /// whether anything ran.
    /// </summary>
    public void RunAction(DataFeedGroupKey key)
    {
        ThrowIfDisposed();
        Action action;
        if (actions.TryGetValue(key, out action))
        {
            action();
            return;
        }
        string message = string.Format(StringResolver.GetString(-997512471), key);
        GetLogWriter().LogInfo(message, StringResolver.GetString(-997512536), StringResolver.GetString(-997514161), 348);
    }

    /// <summary>
    /// Logs and returns false for keys without a timer: manual feeds, end-of-day and ticker-info
    /// feeds, and keys that are not registered.
    /// </summary>
    public bool ResumeTimer(DataFeedGroupKey key)
    {
        ThrowIfDisposed();
        MarketHoursTimer timer;
        if (timers.TryGetValue(key, out timer))
        {
            timer.Resume();
            return true;
        }
        string message = string.Format(StringResolver.GetString(-997512408), key);
        GetLogWriter().LogInfo(message, StringResolver.GetString(-997512536), StringResolver.GetString(-997513790), 365);
        return false;
    }

    /// <summary>
    /// Mirrors ResumeTimer, using the same message text but a different third log argument.
    /// </summary>
    public bool PauseTimer(DataFeedGroupKey key)
    {
        ThrowIfDisposed();
        MarketHoursTimer timer;
        if (timers.TryGetValue(key, out timer))
        {
            timer.Pause();
            return true;
        }
        string message = string.Format(StringResolver.GetString(-997512408), key);
        GetLogWriter().LogInfo(message, StringResolver.GetString(-997512536), StringResolver.GetString(-997513851), 383);
        return false;
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the first call does any work. Timers are disposed but the dictionaries are kept, and
    /// any later public call throws through ThrowIfDisposed.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                foreach (MarketHoursTimer timer in timers.Values)
                {
                    timer.Dispose();
                }
            }
            disposed = true;
        }
    }
}

/// <summary>
/// Converter that passes values through unchanged. ConvertBack casts non-null values to T, so a
/// value of another type throws InvalidCastException, while null passes through even when T is a
/// value type.
/// </summary>
public class CastValueConverter<T> : IValueConverter
{
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null)
        {
            return value;
        }
        return (T)value;
    }
}

/// <summary>
/// CsvHelper map that binds end-of-day CSV columns to record properties by header name. Every
/// column is parsed with one culture, and Date also uses a fixed format string.
/// </summary>
public sealed class YahooEndOfDayRecordMap : ClassMap<PortfolioManager.DataFeed.Plugin.Yahoo.YahooEndOfDay.YahooEndOfDayRecord>
{
    /// <summary>
    /// Created once, when the class is first used, and shared by every column mapping.
    /// </summary>
    private static readonly CultureInfo RecordCulture = CultureInfo.CreateSpecificCulture(StringResolver.GetString(-997510576));

    public YahooEndOfDayRecordMap()
    {
        Map(record => record.Date).Name(StringResolver.GetString(-997470711)).TypeConverterOption.CultureInfo(RecordCulture).TypeConverterOption.Format(StringResolver.GetString(-997472042));
        Map(record => record.Open).Name(StringResolver.GetString(-997511783)).TypeConverterOption.CultureInfo(RecordCulture);
        Map(record => record.High).Name(StringResolver.GetString(-997511790)).TypeConverterOption.CultureInfo(RecordCulture);
        Map(record => record.Low).Name(StringResolver.GetString(-997511793)).TypeConverterOption.CultureInfo(RecordCulture);
        Map(record => record.Close).Name(StringResolver.GetString(-997510535)).TypeConverterOption.CultureInfo(RecordCulture);
        Map(record => record.Volume).Name(StringResolver.GetString(-997510539)).TypeConverterOption.CultureInfo(RecordCulture);
        Map(record => record.AdjClose).Name(StringResolver.GetString(-997510560)).TypeConverterOption.CultureInfo(RecordCulture);
    }
}
