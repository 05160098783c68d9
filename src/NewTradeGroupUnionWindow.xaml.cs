/*
 * WPF window for the NewTradeGroupUnion view; it builds a TradeGroupUnionPage view model and binds
 * it as the DataContext.
 */
using System.Windows.Controls;

[ViewName("NewTradeGroupUnion")]
public sealed partial class NewTradeGroupUnionWindow : WindowLauncher, IViewContent, IDataBound, ICollectionView, IDispatcherHost
{
	readonly TradeGroupUnionPage viewModel;
	/// <summary>
	/// The explicit IDispatcherHost members forward to the window's base Dispatcher and Close.
	/// </summary>
	System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher
	{
		get
		{
			return base.Dispatcher;
		}
	}
	void IDispatcherHost.Close()
	{
		base.Close();
	}
	public NewTradeGroupUnionWindow(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.TradeGroupUnionObject> repository)
	{
		// Components load before the view model is built; the view model receives this window, the
		// context and the repository.
		this.InitializeComponent();
		this.viewModel = new TradeGroupUnionPage(this, context, repository);
		this.DataContext = this.GetViewModel();
	}
	public TradeGroupUnionPage GetViewModel()
	{
		return this.viewModel;
	}
}
