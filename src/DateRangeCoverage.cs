/*
 * Compares a target range with the range returned by Buffer(): Covers tests whether the target
 * lies inside it, and Subtract returns the parts of the target that fall outside it. The DateTime
 * overloads only wrap their arguments in a DateRange.
 */
using System;
using System.Collections.Generic;

public sealed class DateRangeCoverage : DateRangeBase
{
    public bool Covers(ITimeValidator targetRange)
    {
        if (Buffer().IsOrdered(true) && !targetRange.IsOrdered(false))
        {
            return false;
        }

        // When Buffer() itself is not ordered, every target counts as covered.
        if (!Buffer().IsOrdered(true))
        {
            return true;
        }

        if (targetRange.EndDate > Buffer().EndDate || targetRange.StartDate < Buffer().StartDate)
        {
            return false;
        }

        return true;
    }

    public bool Covers(DateTime targetFromDate, DateTime targetToDate)
    {
        ITimeValidator targetRange = new DateRange(targetFromDate, targetToDate);
        return Covers(targetRange);
    }

    public IEnumerable<ITimeValidator> Subtract(ITimeValidator targetRange)
    {
        List<ITimeValidator> ranges = new List<ITimeValidator>();

        // An unordered target yields the buffer's own range rather than an empty list.
        if (!targetRange.IsOrdered(false))
        {
            ranges.Add(Buffer());
            return ranges;
        }

        // Example: buffer days 10 to 20 and target days 5 to 25 give the pieces 5 to 10 and 20 to
        // 25, which share the buffer's edges; a target wholly inside gives an empty list.
        if (targetRange.StartDate < Buffer().StartDate)
        {
            ranges.Add(new DateRange(targetRange.StartDate, targetRange.EndDate < Buffer().StartDate ? targetRange.EndDate : Buffer().StartDate));
        }

        if (targetRange.EndDate > Buffer().EndDate)
        {
            ranges.Add(new DateRange(targetRange.StartDate > Buffer().EndDate ? targetRange.StartDate : Buffer().EndDate, targetRange.EndDate));
        }

        return ranges;
    }

    public IEnumerable<ITimeValidator> Subtract(DateTime fromDate, DateTime toDate)
    {
        ITimeValidator targetRange = new DateRange(fromDate, toDate);
        return Subtract(targetRange);
    }
}
