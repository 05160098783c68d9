/*
 * A dialog window that builds its alert view model from a view context and parent alert
 * repository, binds it, and exposes its dispatcher and closing through the dispatcher-host
 * interface.
 */
using PortfolioManager.DatabaseModel;
using Views;

[ViewName( "NewAlert" )]
public sealed class AlertWindow : DialogWindowBase2, IAlertPresenter, IAlertView2, ICollectionView, IDispatcherHost
{
	//! ---------------------------------------------------------------------
	readonly AlertViewModel2 model_;

	//! ---------------------------------------------------------------------
	public AlertWindow( ViewContext2 context, IObjectRepository<AlertObject> parentAlerts )
	{
		model_ = new AlertViewModel2( this, context, parentAlerts );
		// The model is created first, with this window passed in, so GetViewModel already returns
		// it when assigned as the binding source.
		DataContext = GetViewModel();
	}

	//! ---------------------------------------------------------------------
	public AlertViewModel2 GetViewModel()
	{
		return model_;
	}

	//! ---------------------------------------------------------------------
	System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher
	{
		get { return Dispatcher; }
	}

	//! ---------------------------------------------------------------------
	void IDispatcherHost.Close()
	{
		Close();
	}
}
