/*
 * Base view model for pivot grid pages. It builds a grid builder first, then a layout module and a
 * print module. The layout module gets two callbacks: one restores a saved layout from bytes, and
 * one serializes the current layout to bytes. The print module's show handler opens a print
 * preview for the window. The sealed loading and view-state overrides run the base logic, do the
 * layout work, and then call or precede the virtual hooks left for subclasses.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.PivotGrid;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid;

// ReSharper disable once CheckNamespace
/// <summary>
/// Base view model for pivot grid pages that keeps the grid layout and offers a print preview.
/// </summary>
public abstract class PivotGridViewModelBase<T0, T1> : ViewModelBase<TaggedList<T0, T1>>
{
    private readonly ViewContext2 _host;
    private PivotGridBuilder<T0> _gridContext;
    private readonly LayoutModule _layoutModule;
    private readonly PrintModule _printModule;

    protected PivotGridViewModelBase(Window window, ViewContext2 host, string filename)
        : base(window, host.BackgroundTaskQueue)
    {
        _host = host;

        // The grid builder is assigned before the modules are built, so it is in place whenever
        // their callbacks can first run.
        SetGridContext(new PivotGridBuilder<T0>());

        _layoutModule = new LayoutModule(window, ViewPanelState(), host, LayoutType.PivotGridView, filename, OnLayoutDeserialization, OnSerializeLayout);

        _printModule = new PrintModule(window, ViewPanelState(), host.GetUserKey());
        _printModule.AddShowClickedHandler(OnShowClicked);
    }

    protected ViewContext2 GetHost()
    {
        return _host;
    }

    protected PivotGridBuilder<T0> GetGridContext()
    {
        return _gridContext;
    }

    protected void SetGridContext(PivotGridBuilder<T0> value)
    {
        _gridContext = value;
    }

    private void OnLayoutDeserialization(byte[] layout)
    {
        var stream = new MemoryStream(layout);
        // Restoring is asynchronous, and the completion handler decides what happens next.
        GetGridContext().GetPivotGrid().RestoreLayoutFromStreamAsync(stream, new AsyncCompletedHandler(result =>
        {
            if (result.Exception != null)
            {
                // On failure the error is logged, and BestFit is skipped.
                LogMessage("Restoring the pivot grid layout failed.", result.Exception);
                return;
            }

            // BestFit is queued at Background priority, so it runs after higher-priority
            // dispatcher work.
            GetDispatcher().BeginInvoke(new Action(() => GetGridContext().GetPivotGrid().BestFit()), DispatcherPriority.Background);
        }));
    }

    private byte[] OnSerializeLayout()
    {
        var stream = new MemoryStream();
        GetGridContext().GetPivotGrid().SaveLayoutToStream(stream);
        // ToArray copies everything written to the stream, whatever the current position.
        return stream.ToArray();
    }

    private void OnShowClicked(object sender, EventArgs e)
    {
        GetGridContext().GetPivotGrid().ShowPrintPreviewDialog(GetWindow());
    }

    #region Overrides

    protected sealed override void SetLoadingState()
    {
        base.SetLoadingState();

        // The layout module saves before the OnLayoutLoaded hook runs, so the save comes before
        // any work a subclass does in that hook.
        _layoutModule.SaveOriginal();

        OnLayoutLoaded();
    }

    protected sealed override void SetViewState(OptionalValue<TaggedList<T0, T1>> task)
    {
        base.SetViewState(task);

        // The hook runs before the default layout is loaded.
        OnDataLoaded(task);

        if (task.HasValue())
        {
            // If there is no value or the item list is empty, the default layout is not loaded.
            if (task.Value.GetItems().Count > 0)
            {
                _layoutModule.LoadDefaultLayout();
            }
        }
    }

    #endregion

    #region Template Method Pattern

    protected virtual void OnLayoutLoaded()
    {
    }

    protected virtual void OnDataLoaded(OptionalValue<TaggedList<T0, T1>> task)
    {
    }

    #endregion
}
