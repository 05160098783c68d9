using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

[ViewName("EditCustomGridColumn")]
public sealed class CustomGridColumnEditor2 : DialogWindowBase, GridSettings, IParameterEditor, ICollectionView, IDispatcherHost {

    private readonly CustomGridColumnView _viewModel;

    /// <summary>
    /// The view model receives this window so it can close it and use its dispatcher through
    /// IDispatcherHost.
    /// </summary>
    public CustomGridColumnEditor2(ViewContext2 context, IObjectCollection<CustomGridColumnObject, CustomGridColumnObject> columns) {
        _viewModel = new CustomGridColumnView(this, context, columns);
        // DataContext is set after the view model exists so bindings resolve against it.
        DataContext = GetViewModel();
    }

    public CustomGridColumnView GetViewModel() {
        return _viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher {
        get { return Dispatcher; }
    }

    void IDispatcherHost.Close() {
        Close();
    }
}
