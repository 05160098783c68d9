/*
 * A window that hosts a currency picker. It builds the view model with itself as owner and the
 * currency repository, sets that model as the data context, and exposes its own dispatcher and
 * Close through IDispatcherHost.
 */
using PortfolioManager.DatabaseModel;
using System.Windows.Threading;
using Views;

[ViewName("NewCurrency")]
public sealed partial class NewCurrencyWindow : BaseWindow, CurrencyPickerOwner, IViewLifecycle2, IDispatcherHost
{
	private readonly CurrencyPickerViewModel mViewModel;

	public NewCurrencyWindow(IObjectRepository<CurrencyObject> currencies)
	{
		this.mViewModel = new CurrencyPickerViewModel(this, currencies);
		// DataContext is set before InitializeComponent so that bindings created while the markup
		// loads already see the view model.
		DataContext = this.GetViewModel();
		InitializeComponent();
	}

	public CurrencyPickerViewModel GetViewModel()
	{
		return this.mViewModel;
	}

	Dispatcher IDispatcherHost.Dispatcher
	{
		get { return this.Dispatcher; }
	}

	void IDispatcherHost.Close()
	{
		Close();
	}
}
