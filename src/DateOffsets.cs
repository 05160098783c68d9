using System;

/// <summary>
/// Default date ranges of the grid and chart pages. The grids open on the last DefaultPeriod; the
/// charts reach back as far as the data feed keeps data by default (30 days of realtime quotes,
/// 25 years of end-of-day quotes, see UserDataFeedSettings) and forward by one day, so that
/// trades dated later today stay inside a range cut to midnight.
/// </summary>
public static class DateOffsets
{
    public static TimeSpan DefaultPeriod() => TimeSpan.FromDays(30);

    public static TimeSpan GetLookAhead() => TimeSpan.FromDays(1);

    public static TimeSpan GetRealtimeLookBack() => TimeSpan.FromDays(30);

    public static TimeSpan GetEndOfDayLookBack() => TimeSpan.FromDays(25 * 365);
}
