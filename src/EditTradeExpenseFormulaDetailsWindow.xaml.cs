/*
 * Window for editing a collection of trade expense formulas. It builds its XAML, creates its view
 * model from itself, the view context and the formulas, and binds that model.
 */
using PortfolioManager.DatabaseModel;

[ViewName("EditTradeExpenseFormula")]
public sealed partial class TradeExpenseFormulaEditor : WindowLauncher, IViewLifecycle, IDataBound, ICollectionView, IDispatcherHost
{
	private readonly TradeExpenseFormulaEditor2 tradeExpenseFormulaViewModel;

	public TradeExpenseFormulaEditor(ViewContext2 viewContext, IObjectCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> formulas)
	{
		this.InitializeComponent();
		this.tradeExpenseFormulaViewModel = new TradeExpenseFormulaEditor2(this, viewContext, formulas);
		// The view model exists by this point, so bindings resolve against a non-null DataContext.
		this.DataContext = this.GetViewModel();
	}

	public TradeExpenseFormulaEditor2 GetViewModel()
	{
		return this.tradeExpenseFormulaViewModel;
	}

	#region IDispatcherHost

	/// <summary>
	/// The explicit members expose the window's own Dispatcher and Close through IDispatcherHost.
	/// </summary>
	System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher
	{
		get { return Dispatcher; }
	}


	void IDispatcherHost.Close()
	{
		Close();
	}

	#endregion
}
