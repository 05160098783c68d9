/// <summary>
/// Keeps a private copy of a symbol's futures info and builds a FuturesInfoHolder2 from it lazily
/// through a ResettableLazy that shares this holder's read/write lock. Each update takes the write
/// lock, merges the incoming data into the copy and invalidates the cached view, with or without an
/// index, so the next GetInfo rebuilds it. Apply casts the ticker to IFuturesInfo, so any other
/// ticker type throws InvalidCastException.
/// </summary>
public sealed class FuturesInfoHolder : InstrumentBase
{
	private readonly ITickSizeInfo futuresInfo;
	private readonly ResettableLazy<FuturesInfoHolder2> info;
	private readonly ReadWriteLockManager lockManager;

	public FuturesInfoHolder(string symbol, IFuturesInfo futuresInfo) : base(symbol)
	{
		this.futuresInfo = futuresInfo.CreateFuturesInfoDataCopy();
		lockManager = new ReadWriteLockManager();
		info = new ResettableLazy<FuturesInfoHolder2>(lockManager, index => new FuturesInfoHolder2(index, Symbol, this.futuresInfo));
	}

	public FuturesInfoHolder2 GetInfo()
	{
		return info.GetValue();
	}

	public override FeedDescriptor GetFeedDescriptor()
	{
		return GetInfo();
	}

	public override void Apply(int index, IDescribedTicker ticker)
	{
		Update(index, (IFuturesInfo)ticker);
	}

	public void Update(int index, IFuturesInfo futures)
	{
		using (lockManager.EnterWriteScope())
		{
			futuresInfo.Update(futures);
			info.Invalidate(index);
		}
	}

	public override void Apply(IDescribedTicker ticker)
	{
		Update((IFuturesInfo)ticker);
	}

	public void Update(IFuturesInfo futures)
	{
		using (lockManager.EnterWriteScope())
		{
			futuresInfo.Update(futures);
			info.Invalidate();
		}
	}
}
