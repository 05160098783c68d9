/// <summary>
/// Keeps a private editable copy of one currency pair's data and serves an immutable
/// CurrencyPairInfo snapshot that is built lazily from that copy. Both Apply overloads cast the
/// ticker to ICurrencyPairInfo, so any other ticker type throws InvalidCastException, and then
/// forward to Update. Inside the write scope of the shared lock manager, Update merges the item
/// into the copy and invalidates the lazy value, passing messageCount when given. The next GetPair
/// or GetFeedDescriptor call rebuilds the snapshot through the factory from the message count,
/// Symbol and the copy.
/// </summary>
public sealed class CurrencyPairModel : InstrumentBase
{
    private readonly IEditableCurrencyPairInfo stateCurrencyPair;
    private readonly ResettableLazy<CurrencyPairInfo> pairInfo;
    private readonly ReadWriteLockManager valueLock;

    public CurrencyPairModel(string name, ICurrencyPairInfo scp) : base(name)
    {
        stateCurrencyPair = scp.CreateCurrencyPairInfoDataCopy();
        valueLock = new ReadWriteLockManager();
        pairInfo = new ResettableLazy<CurrencyPairInfo>(valueLock, messageCount =>
                                                                {
                                                                    var state = new CurrencyPairInfo(messageCount, Symbol, stateCurrencyPair);
                                                                    return state;
                                                                });
    }

    public CurrencyPairInfo GetPair()
    {
        return pairInfo.GetValue();
    }

    public override FeedDescriptor GetFeedDescriptor() => GetPair();

    public override void Apply(int messageCount, IDescribedTicker item)
    {
        Update(messageCount, (ICurrencyPairInfo) item);
    }

    public void Update(int messageCount, ICurrencyPairInfo item)
    {
        using (valueLock.EnterWriteScope())
        {
            stateCurrencyPair.Update(item);

            pairInfo.Invalidate(messageCount);
        }
    }

    public override void Apply(IDescribedTicker item)
    {
        Update((ICurrencyPairInfo) item);
    }

    public void Update(ICurrencyPairInfo item)
    {
        using (valueLock.EnterWriteScope())
        {
            stateCurrencyPair.Update(item);

            pairInfo.Invalidate();
        }
    }
}
