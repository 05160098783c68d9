using System;
using System.Collections.Generic;

public sealed class DateRangeOverlapChecker : DateRangeBase
{
    public bool Overlaps(ITimeValidator region)
    {
        // An ordered buffer cannot be covered by an unordered region.
        if (Buffer().IsOrdered(true) && !region.IsOrdered(false))
        {
            return false;
        }

        // This returns true whenever the buffer is unordered, whatever the region is.
        if (!Buffer().IsOrdered(true))
        {
            return true;
        }

        // Both ends are rounded down to whole seconds before comparing, so values that differ only
        // below one second count as equal.
        DateTime regionDateTimeFrom = DateTimeExtensions.RoundDownToInterval(region.StartDate.Value, TimeSpan.TicksPerSecond);
        DateTime bufferDateTimeFrom = DateTimeExtensions.RoundDownToInterval(Buffer().StartDate.Value, TimeSpan.TicksPerSecond);
        // This is true only when the region starts at or before the buffer and ends at or after
        // it, which means the region contains the buffer. Partial overlap returns false.
        if (regionDateTimeFrom > bufferDateTimeFrom)
        {
            return false;
        }

        DateTime regionDateTimeTo = DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond);
        DateTime bufferDateTimeTo = DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond);
        if (regionDateTimeTo < bufferDateTimeTo)
        {
            return false;
        }

        return true;
    }

    public bool Overlaps(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return Overlaps(region);
    }

    /// <summary>
    /// The result holds at most two spans, the tail span first and then the head span. It is empty
    /// when the region already covers the buffer.
    /// </summary>
    public IEnumerable<ITimeValidator> GetUncoveredRanges(ITimeValidator region)
    {
        List<ITimeValidator> rangeList = new List<ITimeValidator>();

        // An unordered region counts as covering nothing, so the whole buffer is returned as
        // missing.
        if (!region.IsOrdered(false))
        {
            rangeList.Add(Buffer());
            return rangeList;
        }

        // задний бортик
        if (DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond) < DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond))
        {
            // The region's end is rounded down to whole seconds and then moved forward by the
            // offset, so the missing span does not repeat the region's last point.
            DateTime hindDateTimeFrom = DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond).Add(TimeSpan.FromTicks(TimeSpan.TicksPerSecond));
            // When the region ends before the buffer ends, the span after the region's end up to
            // the buffer's end is still missing, so it is added first.
            DateTime hindDateTimeTo = DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond);

            DateRange regionHind = new DateRange(hindDateTimeFrom, hindDateTimeTo);


            rangeList.Add(regionHind);
        }

        // передний бортик
        if (region.StartDate > Buffer().StartDate)
        {
            DateTime beginningDateTimeFrom = DateTimeExtensions.RoundDownToInterval(Buffer().StartDate.Value, TimeSpan.TicksPerSecond);
            // The offset is subtracted from the region's start so the missing span stops just
            // before the region begins.
            DateTime beginningDateTimeTo = DateTimeExtensions.RoundDownToInterval(region.StartDate.Value, TimeSpan.TicksPerSecond).Subtract(TimeSpan.FromTicks(TimeSpan.TicksPerSecond));

            DateRange regionBeginning = new DateRange(beginningDateTimeFrom, beginningDateTimeTo);


            rangeList.Add(regionBeginning);
        }

        return rangeList;
    }

    public IEnumerable<ITimeValidator> GetUncoveredRanges(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return GetUncoveredRanges(region);
    }
}
