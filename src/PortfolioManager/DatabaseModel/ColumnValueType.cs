/*
 * Names the kind of data a column holds: text, date and time, true/false or decimal.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum ColumnValueType
    {
        String = 0,

        DateTime = 1,

        Boolean = 2,

        Decimal = 3,
    }
}
