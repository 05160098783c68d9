/*
 * Defines two enums: the license edition (standard or professional) and the license term
 * (evaluation, subscription or perpetual).
 */
namespace PortfolioManager.License.CustomGenerator
{
    public enum LicenseEditionType
    {
        Standard = 0,

        Professional = 1
    }

    public enum LicenseType
    {
        Evaluation = 0,

        Subscription = 1,

        Perpetual = 2
    }
}
