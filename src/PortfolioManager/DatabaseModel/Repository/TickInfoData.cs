/// <summary>
/// A detached copy of a futures ticker's tick size and tick value.
/// </summary>
public sealed class TickInfoData : TickerInfoBase, ITickSizeInfo, IDescribedRecord, IDescribedTicker, IFuturesInfo
{
	public decimal? TickSize { get; set; }

	public decimal? TickValue { get; set; }

	public override IDescribedRecord CreateTickerInfoDataCopy()
	{
		return CreateFuturesInfoDataCopy();
	}

	public ITickSizeInfo CreateFuturesInfoDataCopy()
	{
		TickInfoData tickInfoData = new TickInfoData();
		MapperProvider.GetMapper().Map<ITickSizeInfo, TickInfoData>(this, tickInfoData);
		return tickInfoData;
	}

	public override void Update(IDescribedTicker tickerInfoUpdateInfo)
	{
		Update((IFuturesInfo)tickerInfoUpdateInfo);
	}

	public void Update(IFuturesInfo item)
	{
		CopyTickValues(this, item);
	}

	/// <summary>
	/// Like the dividend copy, only values present in the update overwrite the target.
	/// </summary>
	public static void CopyTickValues(ITickSizeInfo tickInfoData, IFuturesInfo tickInfoUpdateInfo)
	{
		TickerInfoBase.CopyDescriptionFrom(tickInfoData, tickInfoUpdateInfo);
		if (tickInfoUpdateInfo.TickSize.HasValue)
		{
			tickInfoData.TickSize = tickInfoUpdateInfo.TickSize;
		}
		if (tickInfoUpdateInfo.TickValue.HasValue)
		{
			tickInfoData.TickValue = tickInfoUpdateInfo.TickValue;
		}
	}
}
