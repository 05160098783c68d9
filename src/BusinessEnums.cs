/// <summary>
/// State of a time-stamped value (TrackedValue): none yet, being fetched, current, or outdated.
/// The charts draw the current values (Active).
/// </summary>
public enum PointStatus
{
    Empty,
    Pending,
    Current,
    Stale,
    Active = Current
}

/// <summary>
/// The day part of a SortableKey; a DayOfWeek casts to it with its own number, so keys sort from
/// Sunday to Saturday.
/// </summary>
public enum SortKey
{
    Sunday = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6
}

/// <summary>
/// Which price of a quote a value series is built from.
/// </summary>
public enum PriceField
{
    Open,
    High,
    Low,
    Close
}

/// <summary>
/// Whether a user sell quantity row belongs to a new close trade or to one being edited.
/// </summary>
public enum EditMode
{
    New,
    Edit
}
