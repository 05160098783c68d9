/*
 * Presents the session's account list and turns view commands into create, edit, delete,
 * default-account and open-transactions actions. Every data operation goes through
 * Session.GetAccountListModel(), fetched again on each use. Each command that changes data ends by
 * committing that model's unit-of-work provider. Commands that act on one account first validate
 * SelectedAccountObject through ValidationHelper and return silently on failure, and delete also
 * requires confirmation. Opening an account's transactions hands SelectedAccountObject to another
 * view and commits nothing.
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
    ///     Displays portfolio accounts.
    /// </summary>
    public class AccountsPresenter : PortfolioViewModelBase<IAccountView>
    {
        /// <summary>
        /// Backing field for SelectedAccountObject. The commands read the property when they run,
        /// so they act on whatever the view selected last.
        /// </summary>
        private AccountObject selectedAccountObject;

        public AccountsPresenter(IAccountView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            // Four commands bind to the private handlers below, and the two default-account
            // commands are inline lambdas.
            this.AccountTransactionsCommand = new RelayCommand(this.OnAccountTransactionsCommandExecute);
            this.NewAccountCommand = new RelayCommand(this.OnNewAccountCommandExecute);
            this.EditAccountCommand = new RelayCommand(this.OnEditAccountCommandExecute);
            this.DeleteAccountCommand = new RelayCommand(this.OnDeleteAccountCommandExecute);
            // Does nothing when no valid account is selected or the selection is already this
            // user's default, so nothing is committed needlessly.
            this.MakeAccountDefaultCommand = new RelayCommand(() =>
            {
                // The || short-circuits, so IsDefaultForCurrentUser is read only once
                // ValidateRecord has accepted the selection.
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountObject) ||
                    this.SelectedAccountObject.IsDefaultForCurrentUser)
                    return;
                UserManager.SetDefaultAccount(Session.UserObject, this.SelectedAccountObject);
                Session.GetAccountListModel().GetUnitOfWorkProvider().CommitChanges();
            });
            // This needs no selection and does not check whether a default exists, so each run
            // clears the default and commits.
            this.ClearDefaultAccountCommand = new RelayCommand(() =>
            {
                UserManager.ClearDefaultAccount(Session.UserObject);
                Session.GetAccountListModel().GetUnitOfWorkProvider().CommitChanges();
            });
        }

        /// <summary>
        /// Fetched through the session's account list model on every read, through the same
        /// GetAllAccounts call that the delete handler removes items through.
        /// </summary>
        public SortableBindingList<AccountObject> AccountObjects
            => Session.GetAccountListModel().GetAllAccounts().DatabaseModelObjectCollection;

        /// <summary>
        ///     The selected portfolio account.
        /// </summary>
        public AccountObject SelectedAccountObject
        {
            get { return this.selectedAccountObject; }
            set
            {
                // The ValueHolder argument is evaluated before SetProperty assigns, so it carries
                // the old selection.
                this.SetProperty(ref this.selectedAccountObject, value,
                    new Func<string>(this.GetSelectedAccountObjectPropertyName),
                    new ValueHolder<AccountObject>(this.SelectedAccountObject));
            }
        }

        public ICommand AccountTransactionsCommand { get; }

        public ICommand NewAccountCommand { get; }

        public ICommand EditAccountCommand { get; }

        public ICommand DeleteAccountCommand { get; }

        public ICommand MakeAccountDefaultCommand { get; }

        public ICommand ClearDefaultAccountCommand { get; }

        /// <summary>
        /// Creating an account needs no selection; the session the window edited in is committed after
        /// the window call returns.
        /// </summary>
        private void OnNewAccountCommandExecute()
        {
            var operation = Session.GetAccountListModel().GetAccountObjectSet();
            GetModel().ShowNewAccountWindow(this.PortfolioManagerState, operation);
            Session.GetAccountListModel().GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Validation and confirmation run first. Failing either one returns before the change-log
        /// writer is created or anything is deleted or committed.
        /// </summary>
        private void OnDeleteAccountCommandExecute()
        {
            if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountObject))
                return;
            if (!ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                return;
            AccountListModel2.CreateChangeLogWriter(
                Session.UserObject, Session.GetAccountListModel().GetAllAccounts());
            Session.GetAccountListModel().GetAllAccounts().DeleteItem(this.SelectedAccountObject);
            Session.GetAccountListModel().GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// The edit window receives a nested collection built for the selected account, and the
        /// changes are committed once the window call returns.
        /// </summary>
        private void OnEditAccountCommandExecute()
        {
            if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountObject))
                return;
            var operation =
                Session.GetAccountListModel().GetNestedAccountCollection(this.SelectedAccountObject);
            GetModel().ShowEditAccountWindow(this.PortfolioManagerState, operation);
            Session.GetAccountListModel().GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Only opens the transactions view, so nothing is committed here.
        /// </summary>
        private void OnAccountTransactionsCommandExecute()
        {
            if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAccountObject))
                return;
            GetModel().ShowAccountTransactions(this.PortfolioManagerState, this.SelectedAccountObject);
        }

        /// <summary>
        /// Gives SetProperty the property name from a lambda over the property rather than a
        /// literal.
        /// </summary>
        private string GetSelectedAccountObjectPropertyName()
        {
            return this.GetPropertyName(() => this.SelectedAccountObject);
        }
    }
}
