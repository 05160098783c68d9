public abstract class InstrumentBase
{
    private readonly string symbol;

    public abstract FeedDescriptor GetFeedDescriptor();

    public abstract void Apply(int index, IDescribedTicker ticker);

    public abstract void Apply(IDescribedTicker ticker);

    protected InstrumentBase(string symbol)
    {
        this.symbol = symbol;
    }

    public string Symbol
    {
        get
        {
            return symbol;
        }
    }
}
