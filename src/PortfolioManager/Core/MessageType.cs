/*
 * Message levels numbered 0 to 2, from Info through Error.
 */
namespace PortfolioManager.Core {
	public enum MessageType {
		Info = 0,

		Warning = 1,

		Error = 2,
	}
}
