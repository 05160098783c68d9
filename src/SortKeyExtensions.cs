using System.Collections.Generic;

public static class SortKeyExtensions
{
    /// <summary>
    /// The days from this one to the given one, both included, going forward through the week and
    /// past Saturday to Sunday: Friday until Monday gives Friday, Saturday, Sunday, Monday.
    /// </summary>
    public static IReadOnlyList<SortKey> Until(this SortKey from, SortKey to)
    {
        var days = new List<SortKey> { from };
        var day = from;
        while (day != to)
        {
            day = (SortKey)(((int)day + 1) % 7);
            days.Add(day);
        }
        return days;
    }

    /// <summary>
    /// The day the given number of days after this one, going past Saturday to Sunday: Friday
    /// next by 3 gives Monday.
    /// </summary>
    public static SortKey Next(this SortKey day, int count = 1)
    {
        return (SortKey)(((int)day + count) % 7);
    }
}
