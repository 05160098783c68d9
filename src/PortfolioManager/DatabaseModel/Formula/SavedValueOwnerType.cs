/*
 * Names which kind of formula-holding object a saved value belongs to, each with a fixed number.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    public enum SavedValueOwnerType
    {
        OutputFieldFormula = 0,

        TradeExpenseFormula = 1,

        CustomGridColumn = 2,

        CurrencyConversionMap = 3,

        ConditionFormulaAlert = 4,

        MessageFormulaAlert = 5,
    }
}
