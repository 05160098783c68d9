/*
 * Hosts the brokerage formula editor. The constructor builds a BrokerageFormulaPage from this
 * window, the context and the repository, then binds it as DataContext. The explicit
 * IDispatcherHost members give that page this window's Dispatcher and Close.
 */
using PortfolioManager.DatabaseModel;
using System.Windows;
using System.Windows.Controls;

  [ViewName("NewBrokerageFormula")]
  public sealed class BrokerageFormulaWindow : Views.ExpenseWindowBase, buj, ITradeExpenseFormulaView, ICollectionView, IDispatcherHost {
    readonly BrokerageFormulaPage vm;

    public BrokerageFormulaWindow(ViewContext2 context, IObjectRepository<BrokerageFormulaObject> repository) {
      vm = new BrokerageFormulaPage(this, context, repository);
      DataContext = GetViewModel();
    }

    public BrokerageFormulaPage GetViewModel() {
      return vm;
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher {
      get {
        return Dispatcher;
      }
    }

    void IDispatcherHost.Close() {
      Close();
    }
  }
