/*
 * Picks which template the import window's first page shows: empty, loading or data.
 */
namespace PortfolioManager.UI.Window.ImportTransaction
{
    public enum Page1ContentControlTemplateType
    {
        Empty = 0,

        Loading = 1,

        Data = 2
    }
}
