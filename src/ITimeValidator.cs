using System;

/// <summary>
/// A span of time with optional ends (DateRange is the one implementation). IsOrdered tells whether
/// both ends are usable and the end does not come before the start.
/// </summary>
public interface ITimeValidator
{
    DateTime? StartDate { get; }

    DateTime? EndDate { get; }

    bool IsOrdered(bool includeAll);

    bool IsWithinRange(DateTime dateTime);
}
