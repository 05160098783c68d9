/*
 * Names how a column's values are formatted for display.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum ColumnFormatType
    {
        Standard = 0,

        Html = 1,

        Decimal = 2,

        Integer = 3,

        Percent = 4,
    }
}
