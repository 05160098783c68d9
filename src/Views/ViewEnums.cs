/*
 * View-side enumerations: reload request kinds, field data types with display text, message kinds,
 * view states and log severities. ReloadRequestType numbers its 29 members from 0 through 28, with
 * none skipped.
 */
using System.ComponentModel.DataAnnotations;

namespace Views {
	public enum ReloadRequestType {
		ReloadStatusMessages = 0,
		ReloadDataFeeds = 1,
		ReloadAccounts = 2,
		ReloadMarkets = 3,
		ReloadOpenTrades = 4,
		ReloadCloseTrades = 5,
		ReloadTickers = 6,
		ReloadTicker = 7,
		ReloadAlerts = 8,
		ReloadAlertResults = 9,
		ReloadBrokerageFormulas = 10,
		ReloadCurrencies = 11,
		ReloadCurrencyConversionMaps = 12,
		ReloadFields = 13,
		ReloadFormulas = 14,
		ReloadInstrumentFormulas = 15,
		ReloadTradeGroups = 16,
		ReloadTradeGroupUnions = 17,
		ReloadWatchLists = 18,
		ReloadWatchList = 19,
		ReloadTrustDistributions = 20,
		ReloadIncomes = 21,
		ReloadCustomGridViews = 22,
		ReloadAccountTransactions = 23,
		ReloadCsvDataTemplates = 24,
		ReloadTradeExpenses = 25,
		ReloadMarketTradingHoursTemplates = 26,
		ReloadTradingNotes = 27,
		ReloadUsers = 28,
	}

	/// <summary>
	/// Each Display attribute here has a Description equal to its Name. The Bool member shows as
	/// Boolean and DateTime shows as Date &amp; Time.
	/// </summary>
	public enum FieldDataType {
		[Display(Name = "Integer", Description = "Integer")]
		Integer = 0,

		[Display(Name = "Double", Description = "Double")]
		Double = 1,

		[Display(Name = "Decimal", Description = "Decimal")]
		Decimal = 2,

		[Display(Name = "String", Description = "String")]
		String = 3,

		[Display(Name = "Date & Time", Description = "Date & Time")]
		DateTime = 4,

		[Display(Name = "Boolean", Description = "Boolean")]
		Bool = 5,

		[Display(Name = "Account", Description = "Account")]
		Account = 6,

		[Display(Name = "Watch List", Description = "Watch List")]
		WatchList = 7,

		[Display(Name = "Trade Group", Description = "Trade Group")]
		TradeGroup = 8,

		[Display(Name = "Trade Groups", Description = "Trade Groups")]
		TradeGroups = 9,

		[Display(Name = "Trade Group Union", Description = "Trade Group Union")]
		TradeGroupUnion = 10,

		[Display(Name = "Trade Group Unions", Description = "Trade Group Unions")]
		TradeGroupUnions = 11,

		[Display(Name = "Currency", Description = "Currency")]
		Currency = 12,

		[Display(Name = "Ticker", Description = "Ticker")]
		Ticker = 13,
	}

	public enum MessageKind {
		Message = 0,

		Exception = 1,
	}

	/// <summary>
	/// Loading is 0, so a new ViewState field starts as Loading.
	/// </summary>
	public enum ViewState {
		Loading = 0,

		View = 1,
	}

	/// <summary>
	/// The numbers differ from MessageType's: here Error is 1 and Warning is 2, so converting
	/// between the two by casting swaps them.
	/// </summary>
	public enum LogSeverity {
		Info = 0,

		Error = 1,

		Warning = 2,
	}
}
