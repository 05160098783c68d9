/// <summary>
/// Feed descriptor that stores the result of CreateStockInfoDataCopy at construction; CreateBars
/// and GetStockInfo both return that same stored instance.
/// </summary>
public sealed class StockInfoSnapshot : FeedDescriptor
{
    private readonly IDividendStockInfo _stockInfo;

    public StockInfoSnapshot(int dataIndex, string symbol, IDividendStockInfo stockInfo) : base(dataIndex, symbol)
    {
        _stockInfo = stockInfo.CreateStockInfoDataCopy();
    }

    public override IDescribedTicker CreateBars()
    {
        return GetStockInfo();
    }

    public IDividendStockInfo GetStockInfo()
    {
        return _stockInfo;
    }
}
