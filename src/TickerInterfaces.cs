/*
 * Ticker description data in read-only and editable pairs. IDividendStockInfo, IFuturesInfo and
 * ICurrencyPairInfo each have a DataCopy method that returns their editable partner.
 * IDividendTrade and ITickSizeInfo redeclare the partner's properties with setters. Each editable
 * interface has an Update method that takes its read-only type. IDescribedRecord is the editable
 * base for Description.
 */
using System;
using System.IO;

public interface IDescribedRecord : IDescribedTicker {
	string Description {
		get;
		set;
	}

	void Update(IDescribedTicker source);

	IDescribedRecord CreateTickerInfoDataCopy();
}

/// <summary>
/// Two Update overloads apply here: this one and IDescribedRecord's, which takes an
/// IDescribedTicker. The one that runs depends on the argument's static type.
/// </summary>
public interface IDividendTrade : IDescribedRecord, IDescribedTicker, IDividendStockInfo {
	DateTime? DividendPayDate {
		get;
		set;
	}

	DateTime? ExDividendDate {
		get;
		set;
	}

	decimal? DividendRatePerUnit {
		get;
		set;
	}

	void Update(IDividendStockInfo source);
}

public interface ITickSizeInfo : IDescribedRecord, IDescribedTicker, IFuturesInfo {
	decimal? TickSize {
		get;
		set;
	}

	decimal? TickValue {
		get;
		set;
	}

	void Update(IFuturesInfo source);
}

public interface ICurrencyPairInfo : IDescribedTicker {
	IEditableCurrencyPairInfo CreateCurrencyPairInfoDataCopy();
}

public interface IEditableCurrencyPairInfo : IDescribedRecord, IDescribedTicker, ICurrencyPairInfo {
	void Update(ICurrencyPairInfo source);
}

/// <summary>
/// IComparable lets lists of symbols be sorted without a separate comparer.
/// </summary>
public interface ITickerSymbolInfo : IComparable<ITickerSymbolInfo> {
	string TickerSymbol {
		get;
	}

	string GetFullSymbol();

	DateTime GetStartDate();

	DateTime GetEndDate();

	string GetFilePath(DirectoryInfo directory);
}

public interface ITickerQuotesOptions {
	PortfolioManager.TickerDataUtil.TickerQuotesType GetQuotesType();

	bool UseTickerQuotes();
}

public interface IDescribedValue {
	string Description {
		get;
	}

	string GetNormalizedValue();
}

/// <summary>
/// Ticker information every feed can deliver: the description.
/// </summary>
public interface IDescribedTicker {
	string Description {
		get;
	}
}

/// <summary>
/// Read-only dividend information of a stock; CreateStockInfoDataCopy gives an editable copy.
/// </summary>
public interface IDividendStockInfo : IDescribedTicker {
	DateTime? DividendPayDate {
		get;
	}

	DateTime? ExDividendDate {
		get;
	}

	decimal? DividendRatePerUnit {
		get;
	}

	IDividendTrade CreateStockInfoDataCopy();
}

/// <summary>
/// Read-only tick size and tick value of a futures contract; CreateFuturesInfoDataCopy gives an
/// editable copy.
/// </summary>
public interface IFuturesInfo : IDescribedTicker {
	decimal? TickSize {
		get;
	}

	decimal? TickValue {
		get;
	}

	ITickSizeInfo CreateFuturesInfoDataCopy();
}
