/*
 * Read-only views of developer settings, grouped by area: data feed intervals, formula limits,
 * general paths and counts, message manager tuning and ticker data subdirectories. Among the
 * delays and intervals, only AlertScanTaskDelayInSeconds names its unit. Each Raw path property
 * has a GetExpanded method beside it.
 */
namespace PortfolioManager.AppSetting {
	public interface IReadOnlyDeveloperDataFeedSettings {
		int DataFeedCommandExecutionInterval {
			get;
		}

		int DataFeedEngineCommandExecutionInterval {
			get;
		}

		int DataFeedEngineSaveDataToDatabaseInterval {
			get;
		}
	}

	public interface IReadOnlyDeveloperFormulaSettings {
		int MaxStatements {
			get;
		}

		int MaxRecursionDepth {
			get;
		}
	}

	public interface IReadOnlyDeveloperGeneralSettings {
		/// <summary>
		/// This is the only member in these interfaces that has a setter.
		/// </summary>
		int MaximumDatabaseRollingBackups {
			get;
			set;
		}

		int AlertScanTaskDelayInSeconds {
			get;
		}

		int MaxLogEntries {
			get;
		}

		string RawDatabaseFilePath {
			get;
		}

		string RawLicenseFilePath {
			get;
		}

		string GetExpandedRawLicenseFilePath();

		string GetExpandedRawDatabaseFilePath();
	}

	public interface IReadOnlyDeveloperMessageManagerSettings {
		int MessageDistributionInterval {
			get;
		}

		int MessageOverloadCount {
			get;
		}

		int MessageSubscriberGarbageCollectionInterval {
			get;
		}
	}

	public interface IReadOnlyDeveloperTickerDataSettings {
		string EndOfDayTickerDataSubdirectory {
			get;
		}

		string RealtimeTickerDataSubdirectory {
			get;
		}

		string TickTickerDataSubdirectory {
			get;
		}
	}
}
