/*
 * Window that hosts an AccountTransactionsPage for one transaction source and uses that page as
 * its data context. Its IDispatcherHost members forward to the window's own dispatcher and Close.
 */
using PortfolioManager.DatabaseModel;
using Views;

[ViewName("EditAccountTransaction")]
public sealed partial class EditAccountTransactionWindow : WindowLauncher, Tab, IActivatable, ICollectionView, IDispatcherHost
{
    private readonly AccountTransactionsPage page;

    public EditAccountTransactionWindow(ViewContext2 viewContext, IModelObjectSource<AccountTransactionObject> modelObjectSource)
    {
        InitializeComponent();
        // Created after InitializeComponent and before DataContext is set, because the next line
        // reads it through GetViewModel.
        page = new AccountTransactionsPage(this, viewContext, modelObjectSource);

        this.DataContext = GetViewModel();
    }
    public AccountTransactionsPage GetViewModel()
    {
        return page;
    }
    #region IDispatcherHost Members

    /// <summary>
    /// Implemented explicitly, so these members are reached only through an IDispatcherHost
    /// reference.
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
    #endregion
}
