namespace PortfolioManager.DataFeed.Core.Plugin.Setting {
	/// <summary>
	/// Which plugin settings a data feed has besides its common settings: the simple settings
	/// registry, or settings the plugin edits itself.
	/// </summary>
	public enum CustomizationKind {
		Simple = 0,

		Custom = 1,
	}
}
