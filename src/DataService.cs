using System;
using System.Collections.Generic;

/// <summary>
/// One kind of download for one instrument: whether it is on (the flag), the scope that lets one
/// request be outstanding at a time (the tracker), and the period wanted, which SetPeriod only
/// widens. Against the range already held, the missing parts of the period are what to download.
/// </summary>
public sealed class DataService : TrackedStateBase
{
    private readonly DateRangeOverlapChecker period;

    public DataService()
    {
        period = new DateRangeOverlapChecker();
    }

    public void SetPeriod(DateTime[] dates)
    {
        period.AddDates(dates);
    }

    /// <summary>
    /// True when the range held covers the whole period.
    /// </summary>
    public bool IsUpToDate(ITimeValidator available)
    {
        return period.Overlaps(available);
    }

    /// <summary>
    /// The parts of the period outside the range held, at most one after it and one before it.
    /// </summary>
    public IEnumerable<ITimeValidator> GetMissingRanges(ITimeValidator available)
    {
        return period.GetUncoveredRanges(available);
    }
}
