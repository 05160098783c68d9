/*
 * Base class for view panels. It takes the owner window, the main bar view and a user model key at
 * construction and hands them to subclasses through protected getters. The fields are readonly and
 * never change after construction.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using Views;

public class ViewPanelBase : SimpleBindableObject
{
    private readonly Window window;
    private readonly MainBarView mainBarView;
    /// <summary>
    /// Key for the UserObject model, which subclasses read through GetSessionSource.
    /// </summary>
    private readonly ModelKey<UserObject> userKey;

    public ViewPanelBase(Window window, MainBarView mainBarView,
        ModelKey<UserObject> userKey)
    {
        this.window = window;
        this.mainBarView = mainBarView;
        this.userKey = userKey;
    }

    protected Window GetOwnerWindow()
    {
        return this.window;
    }

    protected MainBarView GetMainBarView()
    {
        return this.mainBarView;
    }

    protected ModelKey<UserObject> GetSessionSource()
    {
        return this.userKey;
    }
}
