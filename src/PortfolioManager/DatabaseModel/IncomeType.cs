/*
 * Names the kind of income payment: interim, final or special.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum IncomeType
    {
        Interim = 0,

        Final = 1,

        Special = 2
    }
}
