using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using Views;

/// <summary>
/// Holds the window, main bar view and user key for derived view models. All three are fixed at
/// construction.
/// </summary>
public class ViewPanelBase : SimpleBindableObject
{
    private readonly Window window;
    private readonly MainBarView service;
    private readonly ModelKey<UserObject> users;

    public ViewPanelBase(Window window, MainBarView service,
        ModelKey<UserObject> users)
    {
        this.window = window;
        this.service = service;
        this.users = users;
    }

    protected Window GetOwnerWindow()
    {
        return this.window;
    }

    protected MainBarView GetMainBarView()
    {
        return this.service;
    }

    protected ModelKey<UserObject> GetSessionSource()
    {
        return this.users;
    }
}
