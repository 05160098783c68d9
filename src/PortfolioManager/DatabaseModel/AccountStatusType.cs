/*
 * An Open account (0, the default value) or a Closed one.
 */
namespace PortfolioManager.DatabaseModel {
	public enum AccountStatusType {
		Open = 0,

		Closed = 1,
	}
}
