/// <summary>
/// Enumerations for download kinds, execution mode, validation issue kind and data feed update
/// kinds. Every value is set explicitly, so the numbers stay fixed if members are reordered.
/// </summary>
public enum DownloadType {
	DownloadEndOfDayData = 0,

	DownloadTickerInfoData = 1,

	DownloadRealtimeData = 2,

	DownloadTickData = 3,
}

public enum ExecutionMode {
	Standard = 0,

	EventDriven = 1,
}

public enum ValidationIssueKind {
	Condition = 0,

	Message = 1,
}

public enum DataFeedUpdateKind {
	UpdateDataFeeds = 0,

	UpdateTickers = 1,

	UpdateTicker = 2,

	UpdateDataRequirements = 3,

	UpdateDataRequirement = 4,

	UpdateDataFeedInstancePool = 5,

	RunDataFeed = 6,

	EnableDataFeed = 7,
}
