/// <summary>
/// Process-wide number of an imported trade, handed out once per trade, so trades can be told
/// apart (e.g. by TradeGraphWalker) whatever their values.
/// </summary>
public sealed class TradeKey : KeyedEntityBase
{
    public TradeKey(int index) : base(index)
    {
    }
}
