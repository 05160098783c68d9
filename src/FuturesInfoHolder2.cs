public sealed class FuturesInfoHolder2 : FeedDescriptor
{
    private readonly IFuturesInfo _futuresInfo;

    public FuturesInfoHolder2(int id, string v, IFuturesInfo futuresInfo) : base(id, v)
    {
        _futuresInfo = futuresInfo.CreateFuturesInfoDataCopy();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override IDescribedTicker CreateBars()
    {
        return FuturesInfo();
    }

    public IFuturesInfo FuturesInfo()
    {
        return _futuresInfo;
    }
}
