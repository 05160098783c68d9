using System;
using System.Collections.Generic;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

public abstract class AlertResultsViewModel : ViewModelBase<IEnumerable<AlertResultObject>> {
    private readonly AlertGridView _gridView;
    private readonly PrintModule _dataSource;
    private readonly ViewContext2 _host;
    private readonly ObservableList<AlertResultObject> _results;

    /// <summary>
    /// The grid shows the results list and becomes the page's content; its print button shows the
    /// grid's print preview.
    /// </summary>
    protected AlertResultsViewModel(System.Windows.Window window, ViewContext2 host) : base(window, host.BackgroundTaskQueue) {
        _host = host;
        _results = new ObservableList<AlertResultObject>();
        _gridView = new AlertGridView { AlertResultObjects = _results };
        ViewPanelState().ViewContent = _gridView;
        _dataSource = new PrintModule(window, ViewPanelState(), host.GetUserKey());
        _dataSource.AddShowClickedHandler((sender, e) => _gridView.PrintGrid(GetWindow()));
    }

    protected ViewContext2 GetHost() {
        return _host;
    }

    protected ObservableList<AlertResultObject> GetResults() {
        return _results;
    }

    /// <summary>
    /// An empty value leaves the grid as it is rather than clearing it.
    /// </summary>
    protected override void SetViewState(OptionalValue<IEnumerable<AlertResultObject>> value) {
        base.SetViewState(value);
        if(!value.HasValue()) {
            return;
        }

        // Background priority lets pending UI work finish before the grid is refilled.
        GetDispatcher().BeginInvoke(new Action(() => {
            // Begin/End bracket the replace and best-fit so the grid redraws once instead of per
            // row.
            _gridView.BeginGridUpdate();
            GetResults().ReplaceAll(value.Value);
            _gridView.BestFitAllColumns();
            _gridView.EndGridUpdate();
        }), DispatcherPriority.Background);
    }
}
