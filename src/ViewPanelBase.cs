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

    protected Window GetWindow()
    {
        return this.window;
    }

    protected MainBarView GetService()
    {
        return this.service;
    }

    protected ModelKey<UserObject> GetUsers()
    {
        return this.users;
    }
}
