/*
 * Tells whether an open share trade came from a trade or from reinvested income.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum OpenShareTradeTransactionType
    {
        Trade = 0,

        IncomeReinvestment = 1
    }
}
