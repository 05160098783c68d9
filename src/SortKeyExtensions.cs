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
}
