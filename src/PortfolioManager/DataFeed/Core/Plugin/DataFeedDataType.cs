/*
 * Historical data, which is 0 and so the default value, or Intraday data.
 */
namespace PortfolioManager.DataFeed.Core.Plugin {
	public enum DataFeedDataType {
		Historical = 0,

		Intraday = 1,
	}
}
