/*
 * Four data feed states numbered 0 to 3, with Pending last.
 */
namespace PortfolioManager.DataFeed.Core.Engine {
	public enum DataFeedStatusType {
		Enabled = 0,

		Disabled = 1,

		Running = 2,

		Pending = 3
	}
}
