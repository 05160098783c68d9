using System;

/// <summary>
/// Earliest and latest dates accepted by the application.
/// </summary>
public sealed class DateBounds
{
    /// <summary>
    /// Both bounds are midnight on January 1 of their year.
    /// </summary>
    public static readonly DateTime MaxDate = new DateTime(2300, 1, 1);
    public static readonly DateTime MinDate = new DateTime(1900, 1, 1);
}
