using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

[ViewName("EditCurrencyConversionMap")]
public sealed partial class CurrencyConversionMapEditor : Views.ValidatedWindowBase, IViewComponent, IEditableEntity, ICollectionView, IDispatcherHost
{
	readonly CurrencyConversionMapViewModel ViewModel;

	public CurrencyConversionMapEditor(ViewContext2 context, IModelObjectSource<CurrencyConversionMapObject> source)
	{
		InitializeComponent();
		// The view model is built before DataContext is set, so bindings resolve against a ready
		// instance.
		ViewModel = new CurrencyConversionMapViewModel(this, context, source);
		DataContext = GetViewModel();
	}

	public CurrencyConversionMapViewModel GetViewModel()
	{
		return ViewModel;
	}

	/// <summary>
	/// Explicit implementation exposes the window's own dispatcher and Close to code that only sees
	/// IDispatcherHost.
	/// </summary>
	Dispatcher IDispatcherHost.Dispatcher
	{
		get { return Dispatcher; }
	}

	void IDispatcherHost.Close()
	{
		Close();
	}
}
