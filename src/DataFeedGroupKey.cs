/// <summary>
/// Identifies one data feed group (the feeds of one market and data type that run in turn). The
/// number is handed out by ActiveDataFeedManager and carried as the record id of engine commands;
/// equality and ordering go by the number.
/// </summary>
public sealed class DataFeedGroupKey : KeyedEntityBase
{
    public DataFeedGroupKey(long key) : base(key)
    {
    }

    public override string ToString() => Key.ToString();
}
