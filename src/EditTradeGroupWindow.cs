/*
 * Trade-group editing window that builds its page view model with itself as the host, and serves
 * that view model as the data context; IDispatcherHost hands out its dispatcher and closing.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

/// <summary>
/// Window for editing a trade group.
/// </summary>
[ViewName("EditTradeGroup")]
public sealed partial class EditTradeGroupWindow : WindowLauncher, TradeGroupPageModel, IDataBound, ICollectionView, IDispatcherHost
{
    private readonly TradeGroupPage _viewModel;

    public EditTradeGroupWindow(ViewContext2 context, IModelObjectSource<TradeGroupObject> source)
    {
        InitializeComponent();
        // InitializeComponent runs first so the XAML elements exist when the data context is
        // assigned.
        _viewModel = new TradeGroupPage(this, context, source);
        DataContext = GetViewModel();
    }

    public TradeGroupPage GetViewModel()
    {
        return _viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
