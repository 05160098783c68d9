/*
 * Hosts an AccountTransactionsViewModel in a window. The constructor builds the view model from
 * the window itself, the view context and the transaction repository, and binds it as DataContext.
 * The explicit IDispatcherHost members expose the window's Dispatcher and Close.
 */
using System.Windows;

using PortfolioManager.DatabaseModel;

using DevExpress.Xpo;

using Views;


/// <summary>
/// Window for entering a new account transaction.
/// </summary>
[ViewName("NewAccountTransaction")]
public sealed partial class NewAccountTransactionWindow : WindowLauncher, AccountTransactionsHost, IActivatable, ICollectionView, IDispatcherHost
{
    private readonly AccountTransactionsViewModel _accountTransactionViewModel;

    public NewAccountTransactionWindow(ViewContext2 viewContext, IObjectRepository<AccountTransactionObject> accountTransactionCollection)
    {
        // The XAML has to be loaded before the view model is bound to it.
        InitializeComponent();
        _accountTransactionViewModel = new AccountTransactionsViewModel(this, viewContext, accountTransactionCollection);
        DataContext = GetViewModel();
    }

    public AccountTransactionsViewModel GetViewModel()
    {
        return this._accountTransactionViewModel;
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;
    void IDispatcherHost.Close() => Close();
}
