/// <summary>
/// Holds futures information for one version and symbol. It keeps the object returned by
/// CreateFuturesInfoDataCopy at construction and returns it from both FuturesInfo and CreateBars.
/// </summary>
public sealed class FuturesInfoHolder2 : FeedDescriptor
{
    private readonly IFuturesInfo _futuresInfo;

    public FuturesInfoHolder2(int version, string symbol, IFuturesInfo futuresInfo) : base(version, symbol)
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
