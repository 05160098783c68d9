/*
 * Debit (0, the default value) or Credit.
 */
namespace PortfolioManager.DatabaseModel {
	public enum AccountTransactionType {
		Debit = 0,

		Credit = 1,
	}
}
