/*
 * Picks the template for the third import page: normal, processing or cancelled.
 */
namespace PortfolioManager.UI.Window.ImportTransaction
{
    public enum Page3ContentControlTemplateType
    {
        Normal = 0,

        Processing = 1, 

        Cancelled = 2
    }
}
