/*
 * Represents a time-of-day window with optional start and end, checked for order by IsValid and
 * tested for membership by Contains.
 */
using System;

public sealed class TimeRange
{
    private OptionalValue<TimeSpan> _from;

    private OptionalValue<TimeSpan> _to;

    public TimeRange()
    {
        _from = ResultFactory.Empty();
        _to = ResultFactory.Empty();
    }

    public TimeRange(TimeSpan from, TimeSpan to)
    {
        SetStart(from);
        SetEnd(to);
    }


    /// <summary>
    /// Only the time of day is kept, so a start at 14:30 on one day and an end at 09:00 on a later
    /// day give an invalid range.
    /// </summary>
    public TimeRange(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        SetStart(dateTimeFrom.TimeOfDay);
        SetEnd(dateTimeTo.TimeOfDay);
    }

    public bool HasStart()
    {
        return _from.HasValue();
    }

    public bool HasEnd()
    {
        return _to.HasValue();
    }

    public TimeSpan Start()
    {
        return _from.Value;
    }

    public void SetStart(TimeSpan value)
    {
        _from = value;
    }

    public TimeSpan End()
    {
        return _to.Value;
    }

    public void SetEnd(TimeSpan value)
    {
        _to = value;
    }

    public bool IsValid()
    {
        bool hasBoth = HasEnd() && HasStart();
        // Compared only when both borders are set, since reading a missing value throws.
        bool endAfterStart = hasBoth && End() > Start();
        return hasBoth & endAfterStart;
    }

    /// <summary>
    /// Both borders are inclusive: for 09:00 to 17:00, exactly 17:00 is contained.
    /// </summary>
    public bool Contains(TimeSpan time)
    {
        return time >= Start() && time <= End();
    }
}
