/*
 * Read-only views of user settings by area: data feed, evaluation, general, license, portfolio
 * management and ticker data. Every interface has a Copy method that returns the concrete settings
 * class of its area rather than the interface. Raw path properties sit beside GetExpanded methods.
 * The general settings pair a precision with a format string for each of five kinds of displayed
 * value.
 */
using System;

namespace PortfolioManager.AppSetting {
	public interface IReadOnlyUserDataFeedSettings {
		UserDataFeedSettings Copy();

		/// <summary>
		/// This takes Smart or Normal; Smart is 0.
		/// </summary>
		PortfolioManager.DataFeed.Core.Engine.Module.DataFeedEngineModeType DataFeedEngineModeType {
			get;
		}

		int MaximumNumberOfDaysOfTickDataToDownload {
			get;
		}

		int MaximumNumberOfDaysOfRealtimeDataToDownload {
			get;
		}

		int MaximumNumberOfYearsOfEndOfDayDataToDownload {
			get;
		}
	}

	public interface IReadOnlyUserEvaluationSettings {
		UserEvaluationSettings Copy();

		PortfolioManager.License.CustomGenerator.LicenseEditionTypeXmlSerializer LicenseEditionTypeXmlSerializer {
			get;
		}
	}

	public interface IReadOnlyUserGeneralSettings {
		UserGeneralSettings Copy();

		bool OpenDefaultUserOnStartup {
			get;
		}

		bool ShowSuggestionsOnStartup {
			get;
		}

		bool AutomaticallyCloseSelectInstrumentTypeWindow {
			get;
		}

		bool BackupDatabaseOnStartup {
			get;
		}

		string RawDatabaseBackupDirectoryPath {
			get;
		}

		PortfolioManager.TickerDataUtil.TickerQuotesType DefaultTickerQuotesType {
			get;
		}

		PortfolioManager.UI.Chart.Line.LineChartEngineType LineChartEngineType {
			get;
		}

		int DecimalValueDisplayPrecision {
			get;
		}

		string DecimalValueDisplayFormatString {
			get;
		}

		int PercentValueDisplayPrecision {
			get;
		}

		string PercentValueDisplayFormatString {
			get;
		}

		int StatisticValueDisplayPrecision {
			get;
		}

		string StatisticValueDisplayFormatString {
			get;
		}

		int TradeQuantityValueDisplayPrecision {
			get;
		}

		string TradeQuantityValueDisplayFormatString {
			get;
		}

		int IncomeQuantityValueDisplayPrecision {
			get;
		}

		string IncomeQuantityValueDisplayFormatString {
			get;
		}

		string GetExpandedDatabaseBackupDirectoryPath();
	}

	public interface IReadOnlyUserLicenseSettings {
		/// <summary>
		/// Nullable, so HasValue is false when no reminder date is held.
		/// </summary>
		DateTime? MaintenancePeriodExpiryReminderDate {
			get;
		}

		UserLicenseSettings Copy();
	}

	public interface IReadOnlyUserPortfolioManagementSettings {
		UserPortfolioManagementSettings Copy();

		/// <summary>
		/// This takes NewestFirst or OldestFirst.
		/// </summary>
		PortfolioManager.Core.CloseTradeAssignmentStrategyType CloseTradeAssignmentStrategyType {
			get;
		}

		bool TaxDeferredComponentReducesCostBase {
			get;
		}
	}

	public interface IReadOnlyUserTickerDataSettings {
		UserTickerDataSettings Copy();

		/// <summary>
		/// This is a double, unlike the int quote limits below it.
		/// </summary>
		double MaxQuotesPercentThreshold {
			get;
		}

		int MaxRealtimeQuotes {
			get;
		}

		int MaxEndOfDayQuotes {
			get;
		}

		int MaxTickQuotes {
			get;
		}

		string RawTickerDataDirectoryPath {
			get;
		}

		string GetExpandedTickerDataDirectoryPath();
	}
}
