/*
 * Engine mode; Smart is 0, so it is the default value.
 */
namespace PortfolioManager.DataFeed.Core.Engine.Module {
	public enum DataFeedEngineModeType {
		Smart = 0,

		Normal = 1,
	}
}
