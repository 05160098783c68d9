/*
 * Window that serves as the account-transaction view. It loads its XAML layout, builds a presenter
 * that gets this window as its view along with the view context and account, and binds to that
 * presenter. The presenter can then open new or edit dialogs owned by this window, and reach its
 * dispatcher or close it through the host interface.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.Account;

namespace Views
{
    [ViewName("AccountTransactions")]
    public sealed class AccountTransactions : WindowLauncher, IAccountTransactionView, ICollectionView, IDispatcherHost, IComponentConnector
    {
        /// <summary>
        /// Created once in the constructor and also set as the DataContext, so bindings and
        /// GetPresenter share the same instance.
        /// </summary>
        private readonly AccountTransactionsPresenter _presenter;
        private bool _contentLoaded;

        public AccountTransactions(ViewContext2 viewContext, AccountObject accountObject)
        {
            InitializeComponent();
            // The presenter is built after the layout loads and receives this window, through
            // which it reaches the dialog methods below.
            _presenter = new AccountTransactionsPresenter(this, viewContext, accountObject);
            DataContext = GetPresenter();
        }

        public AccountTransactionsPresenter GetPresenter()
        {
            return _presenter;
        }

        public void ShowTransactionWindow(ViewContext2 viewContext, IObjectRepository<AccountTransactionObject> repository)
        {
            // The lambda leaves construction of the dialog to the helper, with this window as its
            // owner.
            DialogHelper.ShowOwnedDialog((() => new NewAccountTransactionWindow(viewContext, repository)), this);
        }

        public void ShowEditTransactionWindow(ViewContext2 viewContext,
            IModelObjectSource<AccountTransactionObject> source)
        {
            DialogHelper.ShowOwnedDialog((() => new EditAccountTransactionWindow(viewContext, source)), this);
        }

        /// <summary>
        /// The _contentLoaded flag makes any later call return without loading the layout again.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PortfolioManager;component/ui/managements/account/accounttransactions.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        /// <summary>
        /// These explicit members expose the window's own Dispatcher and Close to code that holds
        /// only the host interface.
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
}
