/*
 * Chooses no rounding, rounding down or rounding up.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum RoundingType
    {
        None = 0,

        Down = 1,

        Up = 2
    }
}
