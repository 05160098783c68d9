/// <summary>
/// What the record id of an engine command refers to; All means the command names no record.
/// </summary>
public enum RequestScope
{
    All = 0,

    Ticker = 1,

    OpenTrade = 2,

    CloseTrade = 3,

    DataFeedInstancePool = 4,
}
