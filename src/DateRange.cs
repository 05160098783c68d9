/*
 * Keeps an optional start and end date that ApplyDates only ever widens, from single dates or from
 * another range. The includeAll flag, taken by IsOrdered and both ApplyDates overloads, decides
 * whether values that DateTimeExtensions.IsMinOrMax flags count as real dates.
 */
using System;
using System.Linq;

public sealed class DateRange : ITimeValidator
{
    private DateTime? startDate;
    private DateTime? endDate;

    public DateRange()
    {
        this.SetStartDate(null);
        this.SetEndDate(null);
    }

    public DateRange(DateTime? startDate, DateTime? endDate)
    {
        this.SetStartDate(startDate);
        this.SetEndDate(endDate);
    }

    public DateTime? StartDate
    {
        get
        {
            return this.startDate;
        }
    }

    public void SetStartDate(DateTime? value)
    {
        this.startDate = value;
    }

    public DateTime? EndDate
    {
        get
        {
            return this.endDate;
        }
    }

    public void SetEndDate(DateTime? value)
    {
        this.endDate = value;
    }

    public TimeSpan? Duration
    {
        get
        {
            // Start at day 1 and end at day 3 gives two days; a missing bound gives null, and an
            // end before the start gives a negative span.
            if (this.EndDate.HasValue && this.StartDate.HasValue)
            {
                return this.EndDate.Value - this.StartDate.Value;
            }
            return null;
        }
    }

    public bool IsOrdered(bool includeAll)
    {
        // True only when both dates are set and usable under includeAll and the end is not before
        // the start; equal dates count as ordered.
        if (IsUsableDate(includeAll, this.StartDate) && IsUsableDate(includeAll, this.EndDate))
        {
            var end = this.EndDate;
            var start = this.StartDate;
            if (!end.HasValue || !start.HasValue)
            {
                return false;
            }
            return end.GetValueOrDefault() >= start.GetValueOrDefault();
        }
        return false;
    }

    public bool IsWithinRange(DateTime dt)
    {
        // Comparing with a null StartDate is false, so a missing bound yields false; both bounds
        // are inclusive.
        if (dt >= this.StartDate)
        {
            var end = this.EndDate;
            if (!end.HasValue)
            {
                return false;
            }
            return dt <= end.GetValueOrDefault();
        }
        return false;
    }

    public void ApplyDates(bool includeAll, DateTime[] dt)
    {
        // With includeAll false, dates flagged by IsMinOrMax are dropped before Max and Min, so
        // they cannot stretch the range.
        var localDates = dt.Where(new Func<DateTime, bool>(value => includeAll || !DateTimeExtensions.IsMinOrMax(value)));
        if (localDates.Any())
        {
            var latest = localDates.Max();
            var earliest = localDates.Min();
            // Range day 5 to day 9 with dates day 3 and day 7 becomes day 3 to day 9; an empty or
            // fully filtered array changes nothing.
            if (!this.EndDate.HasValue || latest > this.EndDate.Value)
            {
                this.SetEndDate(latest);
            }
            if (!this.StartDate.HasValue || earliest < this.StartDate.Value)
            {
                this.SetStartDate(earliest);
            }
        }
    }

    public void ApplyDates(bool includeAll, ITimeValidator dateRange)
    {
        // The other start replaces this one if it is usable and either earlier or this start is
        // unusable; the end below mirrors this with later.
        if (IsUsableDate(includeAll, dateRange.StartDate) &&
            (!IsUsableDate(includeAll, this.StartDate) || dateRange.StartDate < this.StartDate))
        {
            this.SetStartDate(dateRange.StartDate);
        }

        if (IsUsableDate(includeAll, dateRange.EndDate) &&
            (!IsUsableDate(includeAll, this.EndDate) || dateRange.EndDate > this.EndDate))
        {
            this.SetEndDate(dateRange.EndDate);
        }
    }

    public DateRange Clone()
    {
        return new DateRange(this.StartDate, this.EndDate);
    }

    private static bool IsUsableDate(bool includeAll, DateTime? dt)
    {
        if (dt == null)
        {
            return false;
        }
        if (includeAll)
        {
            return true;
        }
        return !DateTimeExtensions.IsMinOrMax(dt.Value);
    }
}
