/*
 * View model for the account-transaction window. It creates a new transaction through the
 * repository to edit, and sets up a change-log writer for the session user.
 */
using PortfolioManager;
using PortfolioManager.DatabaseModel;

public sealed class AccountTransactionsViewModel : AccountTransactionViewModel<AccountTransactionsHost> {
    private readonly IObjectRepository<AccountTransactionObject> repository;
    private readonly ChangeLogWriter<AccountTransactionObject> changeLogWriter;

    public AccountTransactionsViewModel(AccountTransactionsHost host, ViewContext2 context, IObjectRepository<AccountTransactionObject> repository)
        : base(host, context, repository.GetUnitOfWorkProvider(), CreateEditObject(repository)) {
        this.repository = repository;
        // This line must follow the field assignment, because the writer is built from
        // this.repository, which is null until then.
        changeLogWriter = AccountTransactionsView.CreateChangeLogWriter(Session.UserObject, this.repository);
    }

    public override string Title => LocalizationStrings.TransactionWindow;

    /// <summary>
    /// This is static because it runs inside the base-constructor arguments, where no instance
    /// member can be used yet.
    /// </summary>
    private static AccountTransactionObject CreateEditObject(IObjectRepository<AccountTransactionObject> repository) {
        return repository.CreateObject<AccountTransactionObject>();
    }
}
