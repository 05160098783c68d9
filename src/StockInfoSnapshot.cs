/// <summary>
/// Feed entry holding its own copy of the stock info, so later edits to the source do not change
/// it.
/// </summary>
public sealed class StockInfoSnapshot : FeedDescriptor
{
    private readonly IDividendStockInfo _customGridObject;

    public StockInfoSnapshot(int dataIndex, string message, IDividendStockInfo customGridObject) : base(dataIndex, message)
    {
        _customGridObject = customGridObject.CreateStockInfoDataCopy();
    }

    public override IDescribedTicker CreateBars()
    {
        return GetStockInfo();
    }

    public IDividendStockInfo GetStockInfo()
    {
        return _customGridObject;
    }
}
