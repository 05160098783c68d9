/*
 * A window that builds its TradingNoteDetailsPage view model with itself as the host, then binds
 * it as the DataContext. Through IDispatcherHost it exposes its own Dispatcher and Close.
 */
using System.Windows.Threading;

[ViewName("NewTradingNote")]
public sealed class TradingNoteWindow : Views.TextEditorWindow, PageContext, IFormulaCollectionView, ICollectionView, IDispatcherHost
{

    private readonly TradingNoteDetailsPage _viewModel;
    public TradingNoteWindow(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> repository)
    {
        // The view model must be created here, before the next line binds it through GetViewModel.
        this._viewModel = new TradingNoteDetailsPage(this, context, repository);
        this.DataContext = this.GetViewModel();
    }

    public TradingNoteDetailsPage GetViewModel()
    {
        return _viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher
    {
        get { return this.Dispatcher; }
    }

    void IDispatcherHost.Close()
    {
        this.Close();
    }
}
