/*
 * A window that builds an account list view model from the view context and the account
 * repository, then makes that model its data context. A second partial declaration passes the
 * window's own dispatcher and Close to IDispatcherHost.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System.Windows;
using System.Windows.Threading;

namespace Views
{
    [ViewName("NewAccount")]
    public sealed partial class NewAccount : WindowLauncher, IDataBindable, IAccountEntity, ICollectionView
    {
        private readonly AccountListModel viewModel;

        public NewAccount(ViewContext2 context, IObjectRepository<AccountObject> xpCollection)
        {
            InitializeComponent();
            // The model gets this window, so it can reach the window through the interfaces it
            // implements.
            viewModel = new AccountListModel(this, context, xpCollection);
            DataContext = GetViewModel();
        }

        public AccountListModel GetViewModel() => viewModel;
    }

    public sealed partial class NewAccount : IDispatcherHost
    {
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;
        void IDispatcherHost.Close() => Close();
    }
}
