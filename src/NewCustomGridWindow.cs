/*
 * Hosts a dialog for creating a custom grid, backed by a CustomGridViewModel that is given this
 * window as its view. It also exposes its dispatcher and Close through IDispatcherHost.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

[ViewName("NewCustomGrid")]
public sealed class NewCustomGridWindow : Views.CustomGridColumnDialogBase, INewCustomGrid, IGridColumnView, ICollectionView, IDispatcherHost
{
    private readonly CustomGridViewModel _viewModel;

    public NewCustomGridWindow(ViewContext2 viewContext, IObjectRepository<CustomGridObject> customGridObjects)
    {
        _viewModel = new CustomGridViewModel(this, viewContext, customGridObjects);
        // Bindings resolve against the view model created just above.
        DataContext = GetViewModel();
    }

    public CustomGridViewModel GetViewModel()
    {
        return _viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
