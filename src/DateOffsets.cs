using System;

/// <summary>
/// How far back the date filters of the panels start and how far ahead they end. The default
/// period is the year the chart panel models start with; end dates get one day of margin so trades
/// dated later today stay inside the range.
/// </summary>
public static class DateOffsets
{
    /// <summary>
    /// Look-back of a panel's begin date when it opens.
    /// </summary>
    public static TimeSpan DefaultPeriod()
    {
        return TimeSpan.FromDays(365.0);
    }

    /// <summary>
    /// Look-back of a chart showing end-of-day quotes.
    /// </summary>
    public static TimeSpan GetEndOfDayLookBack()
    {
        return DefaultPeriod();
    }

    /// <summary>
    /// Look-back of a chart showing realtime quotes, which are kept for recent days only.
    /// </summary>
    public static TimeSpan GetRealtimeLookBack()
    {
        return TimeSpan.FromDays(7.0);
    }

    /// <summary>
    /// Margin added to an end date, so trades dated later today stay inside the range.
    /// </summary>
    public static TimeSpan GetFutureSafetyMargin()
    {
        return TimeSpan.FromDays(1.0);
    }
}
