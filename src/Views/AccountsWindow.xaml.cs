/*
 * Hosts the accounts view by creating an AccountsPresenter with this window as its view and
 * binding the presenter as the DataContext. The Show methods open the new-account, edit-account
 * and account-transactions dialogs, each owned by this window.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.Account;

namespace Views
{
	[ViewName("Accounts")]
	public sealed partial class AccountsWindow : IAccountView, ICollectionView, IDispatcherHost
	{
		private readonly PortfolioManager.Presenter.Account.AccountsPresenter presenter;

		public AccountsWindow(ViewContext2 context)
		{
			InitializeComponent();
			presenter = new PortfolioManager.Presenter.Account.AccountsPresenter(this, context);
			// The presenter field is assigned first, so bindings resolve against a non-null
			// presenter once DataContext is set.
			DataContext = GetPresenter();
		}

		public PortfolioManager.Presenter.Account.AccountsPresenter GetPresenter()
		{
			return presenter;
		}

		public void ShowNewAccountWindow(ViewContext2 context, IObjectRepository<AccountObject> accountCollection)
		{
			// The dialog is built inside a lambda, so DialogHelper decides when it is constructed.
			DialogHelper.ShowOwnedDialog(() => new NewAccount(context, accountCollection), this);
		}

		public void ShowEditAccountWindow(ViewContext2 context, IModelObjectSource<AccountObject> accountSet)
		{
			DialogHelper.ShowOwnedDialog(() => new EditAccountWindow(context, accountSet), this);
		}

		public void ShowAccountTransactions(ViewContext2 context, AccountObject account)
		{
			DialogHelper.ShowOwnedDialog(() => new AccountTransactions(context, account), this);
		}

		/// <summary>
		/// Hands out this window's own Dispatcher, so code holding only IDispatcherHost can reach
		/// the UI thread.
		/// </summary>
		System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher
		{
			get
			{
				return Dispatcher;
			}
		}

		void IDispatcherHost.Close()
		{
			Close();
		}
	}
}
