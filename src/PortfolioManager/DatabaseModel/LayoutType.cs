/*
 * Chooses between a basic grid layout and a pivot grid layout.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum LayoutType
    {
        BasicGridView = 0,

        PivotGridView = 1,
    }
}
