/*
 * Represents a weekly window whose start and end are day keys with a time offset, both optional.
 * IsValid accepts any pair on different days, and membership walks the day list from start day to
 * end day, checking offsets only on the first and last day. Overlaps builds on the open form of
 * that test, and CompareTo orders by start, then end.
 */
using System;

public sealed class WeekTimeRange : IComparable<WeekTimeRange>
{
    private OptionalValue<SortableKey> from;

    private OptionalValue<SortableKey> to;

    public WeekTimeRange()
    {
        from = ResultFactory.Empty();
        to = ResultFactory.Empty();
    }

    /// <summary>
    /// The numeric DayOfWeek value is reused directly as the SortKey.
    /// </summary>
    public WeekTimeRange(DayOfWeek from, TimeSpan timeFrom, DayOfWeek to, TimeSpan timeTo)
    {
        SetStart(new SortableKey((SortKey)from, timeFrom));
        SetEnd(new SortableKey((SortKey)to, timeTo));
    }


    public WeekTimeRange(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        SetStart(new SortableKey((SortKey)dateTimeFrom.DayOfWeek, dateTimeFrom.TimeOfDay));
        SetEnd(new SortableKey((SortKey)dateTimeTo.DayOfWeek, dateTimeTo.TimeOfDay));
    }

    public bool HasStart()
    {
        return from.HasValue();
    }

    public bool HasEnd()
    {
        return to.HasValue();
    }

    public SortableKey Start()
    {
        return from.Value;
    }

    public void SetStart(SortableKey value)
    {
        from = value;
    }

    public SortableKey End()
    {
        return to.Value;
    }

    public void SetEnd(SortableKey value)
    {
        to = value;
    }

    public bool IsValid()
    {
        bool hasBoth = HasEnd() && HasStart();
        if (!hasBoth)
        {
            return false;
        }
        // Start() and End() are read only after hasBoth is checked, so a range lacking either end
        // never reads its value.
        bool sameDay = End().GetSortKey() == Start().GetSortKey();
        bool endAfterStart = End().GetSortOffset() > Start().GetSortOffset();
        // On different days the order is not checked, so Friday 18:00 to Monday 08:00 passes; only
        // a same-day range needs the end offset strictly after the start.
        if (!sameDay)
        {
            return hasBoth;
        }
        return hasBoth & endAfterStart;
    }

    public bool ContainsTime(DateTime time)
    {
        SortableKey weekDaytimeValue = new SortableKey((SortKey)time.DayOfWeek, time.TimeOfDay);
        return Contains(weekDaytimeValue);
    }

    /// <summary>
    /// Finds value's day in the list returned by Until, and the first match decides. At index 0 the
    /// offset may not fall before the start offset, at the last index not after the end offset;
    /// with withBorders false both limits become exclusive. A day in between gives true at any
    /// offset, a day not in the list gives false.
    /// </summary>
    private bool MidleTerm(SortableKey value, bool withBorders)
    {
        if (!HasStart() || !HasEnd())
        {
            return false;
        }
        var daysOfWeek = Start().GetSortKey().Until(End().GetSortKey());
        for (int i = 0; i < daysOfWeek.Count; i++)
        {
            var dayOfWeek = daysOfWeek[i];
            if (dayOfWeek == value.GetSortKey())
            {
                bool isHardBorder = value.GetSortOffset() < Start().GetSortOffset() & withBorders;
                bool isSoftBorder = value.GetSortOffset() <= Start().GetSortOffset() && !withBorders;
                if (i == 0 && (isSoftBorder || isHardBorder))
                {
                    return false;
                }
                isHardBorder = value.GetSortOffset() > End().GetSortOffset() & withBorders;
                isSoftBorder = value.GetSortOffset() >= End().GetSortOffset() && !withBorders;
                if (i == daysOfWeek.Count - 1 && (isSoftBorder || isHardBorder))
                {
                    return false;
                }
                return true;
            }
        }
        return false;
    }

    public bool Contains(SortableKey value)
    {
        return MidleTerm(value, true);
    }

    public bool ContainsOpen(SortableKey value)
    {
        return MidleTerm(value, false);
    }

    /// <summary>
    /// True when this range holds the other's start or end, or the other holds this one's start,
    /// borders excluded, or both start together; so identical and enclosing ranges overlap, while
    /// ranges that merely touch do not.
    /// </summary>
    public bool Overlaps(WeekTimeRange value)
    {
        if (value.HasStart() && ContainsOpen(value.Start()))
        {
            return true;
        }
        if (HasStart() && (value.ContainsOpen(Start()) || value.HasStart() && Start() == value.Start()))
        {
            return true;
        }
        return value.HasEnd() && ContainsOpen(value.End());
    }

    /// <summary>
    /// A null other sorts before this range; otherwise starts are compared first and ends only
    /// break ties.
    /// </summary>
    public int CompareTo(WeekTimeRange other)
    {
        if (other == null)
        {
            return 1;
        }
        int num = ComparerFactory.CompareOptionals(from, other.from);
        if (num == 0)
        {
            return ComparerFactory.CompareOptionals(to, other.to);
        }
        return num;
    }
}
