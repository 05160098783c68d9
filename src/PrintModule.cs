using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.DatabaseModel;
using Views;

/// <summary>
/// The print module of a grid page: puts a print button on the page's main bar and tells its
/// owner when the user asks for printing. The owner does the printing (the pivot grids show their
/// print preview; the layout grids run their print menu). Built like LayoutModule, on the page's
/// window, main bar and user.
/// </summary>
public sealed class PrintModule : ViewPanelBase
{
    private readonly WeakEventHandler<ItemClickEventArgs> printClickHandler;
    private EventHandler menuOpening;
    private EventHandler showClicked;

    public PrintModule(Window ownerWindow, MainBarView viewPanel, ModelKey<UserObject> user)
        : base(ownerWindow, viewPanel, user)
    {
        this.printClickHandler = new WeakEventHandler<ItemClickEventArgs>(this.OnPrintClick);
        this.GetMainBarView().AddBar("Print", null, 0);
        this.GetMainBarView().AddButton("Print", "PrintPreview", null, "", null, this.printClickHandler);
    }

    public void AddMenuOpeningHandler(EventHandler handler)
    {
        this.menuOpening += handler;
    }

    public void AddShowClickedHandler(EventHandler handler)
    {
        this.showClicked += handler;
    }

    /// <summary>
    /// The print menu's handlers run first, then those that show the preview.
    /// </summary>
    private void OnPrintClick(object sender, ItemClickEventArgs e)
    {
        this.menuOpening?.Invoke(sender, e);
        this.showClicked?.Invoke(sender, e);
    }
}
