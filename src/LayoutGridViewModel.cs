/*
 * A base view model that owns a grid, a layout module and a print module, and wires them together:
 * the layout module gets delegates that save the grid layout to bytes and restore it from bytes.
 * When loading starts, the current layout is saved as the original. When data arrives, a default
 * layout is loaded only for a non-empty list, and column widths are fitted once the dispatcher is
 * idle. Subclasses hook in through OnAfterSaveOriginal and OnDataLoading.
 */
using DevExpress.Xpf.Grid;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid;
using System;
using System.IO;
using System.Windows.Threading;

public abstract class LayoutGridViewModel<TModel, TObject> : ViewModelBase<TaggedList<TModel, TObject>>
{
    private readonly ViewContext2 host;
    private readonly PortfolioGridView<TModel> grid;
    private readonly LayoutModule layout;
    private readonly PrintModule documentPreview;

    protected LayoutGridViewModel(global::System.Windows.Window view, ViewContext2 host, string layoutName)
        : base(view, host.BackgroundTaskQueue)
    {
        this.host = host;
        // The grid is built before the layout module, because the module's delegates read and
        // write this grid.
        this.grid = CreateStatementGrid();
        this.layout = new LayoutModule(view, ViewPanelState(), host, LayoutType.BasicGridView, layoutName, SetLayoutInGrid, GetLayoutFromGrid);
        this.documentPreview = new PrintModule(view, ViewPanelState(), host.GetUserKey());
        this.documentPreview.AddMenuOpeningHandler(OnLedgerGrid_MenuOpeningEvent);
    }

    protected ViewContext2 GetHost()
    {
        return this.host;
    }

    public PortfolioGridView<TModel> GetGridModel()
    {
        return this.grid;
    }

    private static PortfolioGridView<TModel> CreateStatementGrid()
    {
        var grid = new PortfolioGridView<TModel>();
        // With both options set, restoring a layout adds grid columns the saved layout lacks and
        // drops saved columns the grid no longer has.
        DataControlSerializationOptions.SetAddNewColumns(grid.Grid, true);
        DataControlSerializationOptions.SetRemoveOldColumns(grid.Grid, true);

        return grid;
    }

    private byte[] GetLayoutFromGrid()
    {
        var stream = new MemoryStream();
        this.GetGridModel().Grid.SaveLayoutToStream(stream);

        return stream.ToArray();
    }

    private void SetLayoutInGrid(byte[] layout)
    {
        // A layout that fails to restore is logged rather than thrown to the layout module.
        try
        {
            var stream = new MemoryStream(layout);

            this.GetGridModel().Grid.RestoreLayoutFromStream(stream);
        }
        catch (Exception ex)
        {
            LogMessage(StringResolver.GetString(-997583279), ex);
        }
    }

    private void OnLedgerGrid_MenuOpeningEvent(object sender, EventArgs e)
    {
        var arguments = new object[] { this, sender, e };
        var typeArguments = new Type[] { typeof(TModel), typeof(TObject) };
        ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "&\\=9oOcYci", arguments, null, typeArguments, null);
    }

    protected sealed override void SetLoadingState()
    {
        base.SetLoadingState();
        this.layout.SaveOriginal();

        OnAfterSaveOriginal();
    }

    protected sealed override void SetViewState(OptionalValue<TaggedList<TModel, TObject>> info)
    {
        base.SetViewState(info);
        OnDataLoading(info);

        if (info.HasValue())
        {
            if (info.Value.GetItems().Count > 0)
            {
                this.layout.LoadDefaultLayout();
            }
        }

        // Best-fit is queued at ContextIdle so it runs after the grid has taken in the new data.
        GetDispatcher().BeginInvoke(new Action(UpdateGridCellBestFit), DispatcherPriority.ContextIdle, Array.Empty<object>());
    }

    protected virtual void OnAfterSaveOriginal()
    {
    }

    protected virtual void OnDataLoading(OptionalValue<TaggedList<TModel, TObject>> info)
    {
    }

    private void UpdateGridCellBestFit()
    {
        this.GetGridModel().TableView.BestFitColumns();
    }
}
