/*
 * Window for editing a brokerage formula: the constructor builds a BrokerageFormulaView from
 * itself, the context and the source, and makes that view its data context. It exposes its
 * dispatcher and Close through explicit IDispatcherHost members.
 */
using PortfolioManager.DatabaseModel;
using System.Windows.Threading;
using Views;

[ViewName("EditBrokerageFormula")]
public sealed class BrokerageFormulaWindow2 : ExpenseWindowBase, PageContext2, ITradeExpenseFormulaView, ICollectionView, IDispatcherHost
{
    readonly BrokerageFormulaView windowModel;
    public BrokerageFormulaWindow2(ViewContext2 context, IModelObjectSource<BrokerageFormulaObject> source)
    {
        windowModel = new BrokerageFormulaView(this, context, source);
        DataContext = GetViewModel();
    }
    public BrokerageFormulaView GetViewModel() => windowModel;

    Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
