using System;

/// <summary>
/// Represents the Dividend's Stock portfolio payment data.
/// </summary>
public sealed class DividendInfoData : TickerInfoBase, IDividendTrade, IDescribedRecord, IDescribedTicker, IDividendStockInfo
{
	private DateTime? dividendPayDate;

	private DateTime? exDividendDate;

	private decimal? dividendRatePerUnit;

	public DividendInfoData()
	{
		DividendPayDate = null;
		ExDividendDate = null;
		DividendRatePerUnit = null;
	}

	/// <summary>
	/// Gets or sets the Stock's Dividend Pay Date
	/// </summary>
	public DateTime? DividendPayDate
	{
		get
		{
			return dividendPayDate;
		}
		set
		{
			dividendPayDate = value;
		}
	}

	/// <summary>
	/// Gets or sets the Stock's Ex-Dividend Date
	/// </summary>
	public DateTime? ExDividendDate
	{
		get
		{
			return exDividendDate;
		}
		set
		{
			exDividendDate = value;
		}
	}

	/// <summary>
	/// Gets or sets the Stock's Dividend Rate Per Unit
	/// </summary>
	public decimal? DividendRatePerUnit
	{
		get
		{
			return dividendRatePerUnit;
		}
		set
		{
			dividendRatePerUnit = value;
		}
	}

	/// <inheritdoc />
	public override IDescribedRecord CreateTickerInfoDataCopy()
	{
		return CreateStockInfoDataCopy();
	}

	/// <inheritdoc />
	public IDividendTrade CreateStockInfoDataCopy()
	{
		// The copy is a new instance filled by AutoMapper from this object viewed through
		// IDividendTrade.
		DividendInfoData dividendInfoData = new DividendInfoData();
		MapperProvider.GetMapper().Map<IDividendTrade, DividendInfoData>(this, dividendInfoData);
		return dividendInfoData;
	}

	/// <inheritdoc />
	public override void Update(IDescribedTicker tickerInfoUpdateInfo)
	{
		// The cast throws InvalidCastException when the update does not implement
		// IDividendStockInfo.
		Update((IDividendStockInfo)tickerInfoUpdateInfo);
	}

	/// <inheritdoc />
	public void Update(IDividendStockInfo item)
	{
		CopyNonNullFields(this, item);
	}

	/// <summary>
	/// Only values present in the update overwrite the target; a null rate or date leaves the
	/// existing value unchanged, so an update cannot clear a field.
	/// </summary>
	public static void CopyNonNullFields(IDividendTrade stockInfoData, IDividendStockInfo stockInfoUpdateInfo)
	{
		// Description fields are copied first through the base class helper, before the dividend
		// values.
		TickerInfoBase.CopyDescriptionFrom(stockInfoData, stockInfoUpdateInfo);
		if (stockInfoUpdateInfo.DividendRatePerUnit.HasValue)
		{
			stockInfoData.DividendRatePerUnit = stockInfoUpdateInfo.DividendRatePerUnit;
		}
		if (stockInfoUpdateInfo.DividendPayDate.HasValue)
		{
			stockInfoData.DividendPayDate = stockInfoUpdateInfo.DividendPayDate;
		}
		if (stockInfoUpdateInfo.ExDividendDate.HasValue)
		{
			stockInfoData.ExDividendDate = stockInfoUpdateInfo.ExDividendDate;
		}
	}
}
