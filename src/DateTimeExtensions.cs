using System;

/// <summary>
/// Extensions for <see cref="DateTime"/>
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>
    /// Rounds the <see cref="DateTime.Ticks"/> down to a multiple of the given interval
    /// </summary>
    public static DateTime RoundDownToInterval(this DateTime Me, long Count)
    {
        // Count must be positive: zero throws DivideByZeroException. Example: Ticks 1050 with
        // Count 100 gives 1000. Kind is kept so a UTC value stays UTC.
        return new DateTime(Me.Ticks - (Me.Ticks % Count), Me.Kind);
    }

    /// <summary>
    /// True if the given <see cref="DateTime"/> is <see cref="DateTime.MaxValue"/> or <see cref="DateTime.MinValue"/>
    /// </summary>
    public static bool IsMinOrMax(this DateTime Me)
    {
        // Exact equality only, so a value one tick off either bound is false.
        if (Me == DateTime.MaxValue || Me == DateTime.MinValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True if the given <see cref="DateTime"/> is on a Saturday or Sunday
    /// </summary>
    public static bool IsWeekend(this DateTime Me)
    {
        // Uses the date as stored, with no time zone conversion.
        return Me.DayOfWeek == DayOfWeek.Saturday || Me.DayOfWeek == DayOfWeek.Sunday;
    }
}
