using System;

/// <summary>
/// Keeps the stock info snapshot of an instrument and refreshes it on updates.
/// </summary>
public sealed class StockInfoController : InstrumentBase
{
    private readonly IDividendTrade stockInfo;
    private readonly ResettableLazy<StockInfoSnapshot> stockInfoResult;
    private readonly ReadWriteLockManager stockInfoLock;

    /// <summary>
    /// Initializes a new instance of the <see cref="StockInfoController"/> class.
    /// </summary>
    /// <param name="symbol">The symbol of the instrument to query.</param>
    /// <param name="source">The stock info the data is copied from.</param>
    public StockInfoController(string symbol, IDividendStockInfo source) : base(symbol)
    {
        // Holding a copy means later changes to the source object do not reach this controller
        // until Update is called.
        this.stockInfo = source.CreateStockInfoDataCopy();
        this.stockInfoLock = new ReadWriteLockManager();
        // The lazy value shares the controller's lock, so building a snapshot cannot overlap a
        // write to the copy.
        this.stockInfoResult = new ResettableLazy<StockInfoSnapshot>(this.stockInfoLock, new Func<int, StockInfoSnapshot>(index => new StockInfoSnapshot(index, Symbol, this.stockInfo)));
    }

    /// <summary>
    /// Gets the stock info object.
    /// </summary>
    /// <returns>Returns the <see cref="StockInfoSnapshot"/> object.</returns>
    public StockInfoSnapshot GetStockInfo()
    {
        return this.stockInfoResult.GetValue();
    }

    /// <summary>
    /// Gets the stock info object.
    /// </summary>
    /// <returns>Returns the <see cref="StockInfoSnapshot"/> object.</returns>
    public override FeedDescriptor GetFeedDescriptor()
    {
        return GetStockInfo();
    }

    /// <summary>
    /// Updates the stock info and invalidates the snapshot at the given index.
    /// </summary>
    /// <param name="index">The index value.</param>
    /// <param name="arg">The updated stock info.</param>
    public override void Apply(int index, IDescribedTicker arg)
    {
        UpdateAt(index, (IDividendStockInfo)arg);
    }

    /// <summary>
    /// Updates the stock info and invalidates the snapshot at the given index.
    /// </summary>
    /// <param name="index">The index value.</param>
    /// <param name="arg">The updated stock info.</param>
    public void UpdateAt(int index, IDividendStockInfo arg)
    {
        // The write and the invalidation happen in one write scope, so no reader can see the new
        // data with an old snapshot.
        using (this.stockInfoLock.EnterWriteScope())
        {
            this.stockInfo.Update(arg);
            this.stockInfoResult.Invalidate(index);
        }
    }

    /// <summary>
    /// Updates the stock info and invalidates the snapshot.
    /// </summary>
    /// <param name="arg">The updated stock info.</param>
    public override void Apply(IDescribedTicker arg)
    {
        Update((IDividendStockInfo)arg);
    }

    /// <summary>
    /// Updates the stock info and invalidates the snapshot.
    /// </summary>
    /// <param name="arg">The updated stock info.</param>
    public void Update(IDividendStockInfo arg)
    {
        using (this.stockInfoLock.EnterWriteScope())
        {
            this.stockInfo.Update(arg);
            // Unlike UpdateAt, this invalidates without an index.
            this.stockInfoResult.Invalidate();
        }
    }
}
