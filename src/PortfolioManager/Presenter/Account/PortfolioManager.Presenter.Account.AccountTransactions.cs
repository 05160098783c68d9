/*
 * Presents the transactions of one account and turns view commands into add, edit and delete
 * operations on them. One operations object, built in the constructor for that account, supplies
 * the bound list and the collections handed to the windows. It also supplies the unit-of-work
 * provider that the add, edit and delete commands commit to. Commands that act on a record first
 * pass the current selection through ValidationHelper, and delete also asks for confirmation. A
 * command that fails a check returns before touching data.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

/// <summary>
///     Portfolio management.
/// </summary>
namespace PortfolioManager.Presenter.Account
{
    /// <summary>
    ///     Displays portfolio account transactions.
    /// </summary>
    public class AccountTransactionsPresenter : PortfolioViewModelBase<IAccountTransactionView>
    {
        /// <summary>
        /// The account whose transactions are shown. The field is readonly, so one presenter stays
        /// bound to one account.
        /// </summary>
        private readonly AccountObject accountObject;
        /// <summary>
        /// Created once per presenter from the session provider and accountObject. Every command
        /// and AccountTransactionObjects go through it, and all commits go through its unit-of-work
        /// provider.
        /// </summary>
        private readonly AccountTransactionsView accountTransactionObjectOperations;
        private AccountTransactionObject selectedAccountTransactionObject;

        public AccountTransactionsPresenter(IAccountTransactionView view, ViewContext2 portfolioManagerState,
            AccountObject accountObject)
            : base(view, portfolioManagerState, false, true)
        {
            this.accountObject = accountObject;
            this.accountTransactionObjectOperations = new AccountTransactionsView(
                Session.GetSessionProvider(), false, this.accountObject);
            this.AccountTransactionCommand = new RelayCommand(this.OnAccountTransactionCommandExecute);
            // Editing needs a valid selection; the session is committed after the window call so
            // listeners see the changed data.
            this.EditAccountTransactionCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountTransactionObject))
                    return;
                // The edit window gets a nested collection built for the selected transaction, not
                // the selected object itself.
                var operation =
                    this.accountTransactionObjectOperations.GetNestedTransactionCollection(
                        this.SelectedAccountTransactionObject);
                GetModel().ShowEditTransactionWindow(this.PortfolioManagerState, operation);
                this.accountTransactionObjectOperations.GetUnitOfWorkProvider().CommitChanges();
            });
            this.DeleteAccountTransactionCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountTransactionObject))
                    return;
                if (!ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                    return;
                // This is reached only after both the selection check and the confirmation pass,
                // so a cancelled prompt leaves the collection and the session unchanged.
                AccountTransactionsView.CreateChangeLogWriter(
                    Session.UserObject, this.accountTransactionObjectOperations.GetTransactions());
                this.accountTransactionObjectOperations.GetTransactions().DeleteItem(this.SelectedAccountTransactionObject);
                this.accountTransactionObjectOperations.GetUnitOfWorkProvider().CommitChanges();
            });
            this.CloseCommand =
                new RelayCommand(() => GetModel().Close());
        }

        /// <summary>
        /// Read from the operations object on each access rather than kept in a field of this
        /// presenter.
        /// </summary>
        public SortableBindingList<AccountTransactionObject> AccountTransactionObjects
            => this.accountTransactionObjectOperations.GetTransactions().DatabaseModelObjectCollection;

        /// <summary>
        ///     The selected account transaction.
        /// </summary>
        public AccountTransactionObject SelectedAccountTransactionObject
        {
            get { return this.selectedAccountTransactionObject; }
            set
            {
                // The ValueHolder argument reads the property before SetProperty runs, so it holds
                // the previous selection, not the new value.
                this.SetProperty(ref this.selectedAccountTransactionObject, value,
                    new Func<string>(this.GetSelectedAccountTransactionObjectPropertyName),
                    new ValueHolder<AccountTransactionObject>(this.SelectedAccountTransactionObject));
            }
        }

        /// <summary>
        /// The command properties are get-only and set once in the constructor, so the view binds
        /// to fixed instances.
        /// </summary>
        public ICommand AccountTransactionCommand { get; }

        public ICommand EditAccountTransactionCommand { get; }

        public ICommand DeleteAccountTransactionCommand { get; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// Adding a transaction needs no selection; the session is committed once the window call
        /// returns.
        /// </summary>
        private void OnAccountTransactionCommandExecute()
        {
            var operation = this.accountTransactionObjectOperations.GetTransactionObjectSet();
            GetModel().ShowTransactionWindow(this.PortfolioManagerState, operation);
            this.accountTransactionObjectOperations.GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Gives SetProperty the property name through a delegate, taken from a lambda over the
        /// property instead of a string literal.
        /// </summary>
        private string GetSelectedAccountTransactionObjectPropertyName()
        {
            return this.GetPropertyName(() => this.SelectedAccountTransactionObject);
        }
    }
}
