/*
 * WPF window for editing a currency conversion map. The constructor builds the page view model
 * with the window as its host and binds it as DataContext. IDispatcherHost exposes the window's
 * dispatcher and Close.
 */
using System.Windows;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

[ViewName("NewCurrencyConversionMap")]
public sealed partial class CurrencyConversionMapWindow : ValidatedWindowBase, CurrencyMapView, IEditableEntity, ICollectionView, IDispatcherHost {
    private readonly CurrencyConversionMapPage viewModel;

    public CurrencyConversionMapWindow(ViewContext2 context, IObjectRepository<CurrencyConversionMapObject> repository) {
        InitializeComponent();
        viewModel = new CurrencyConversionMapPage(this, context, repository);
        // InitializeComponent runs first, so the bindings exist before the DataContext is set.
        this.DataContext = GetViewModel();
    }

    public CurrencyConversionMapPage GetViewModel() {
        return viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher => this.Dispatcher;

    void IDispatcherHost.Close() {
        this.Close();
    }
}
