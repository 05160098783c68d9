/*
 * Editing window for a trade group union. The constructor builds its view model from the view
 * context and object source, passing the window itself, and binds it as DataContext. Through
 * explicit IDispatcherHost members, the view model gets the window's Dispatcher and a way to close
 * it.
 */
using PortfolioManager.DatabaseModel;
using System.Windows.Threading;

[ViewName("EditTradeGroupUnion")]
public sealed partial class TradeGroupUnionEditor : WindowLauncher, TradeGroupUnionPageModel, IDataBound, ICollectionView, IDispatcherHost
{
    private readonly TradeGroupUnionPage2 m_EditTradeGroupUnionViewModel;

    public TradeGroupUnionEditor(
        ViewContext2 viewContext, IModelObjectSource<TradeGroupUnionObject> tradeGroupUnionObjectSource)
    {
        InitializeComponent();
        m_EditTradeGroupUnionViewModel = new TradeGroupUnionPage2(this, viewContext, tradeGroupUnionObjectSource);
        // The view model must exist before this line, because GetViewModel returns the field that
        // was just assigned.
        DataContext = GetViewModel();
    }

    public TradeGroupUnionPage2 GetViewModel()
    {
        return m_EditTradeGroupUnionViewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher { get { return Dispatcher; } }

    void IDispatcherHost.Close()
    {
        Close();
    }
}
