/*
 * Hosts an alert-editing dialog whose view model is built from the view context and an alert
 * source, then bound as the data context; IDispatcherHost callers reach the window's own
 * dispatcher and Close through it.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

[ViewName("EditAlert")]
public sealed class EditAlertWindow : DialogWindowBase2, IEditAlertView, IAlertView2, ICollectionView, IDispatcherHost
{
    private readonly AlertViewModel _viewModel;

    public EditAlertWindow(ViewContext2 context, IModelObjectSource<AlertObject> source)
    {
        _viewModel = new AlertViewModel(this, context, source);
        DataContext = GetViewModel();
    }

    public AlertViewModel GetViewModel()
    {
        return _viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
