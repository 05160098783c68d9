/*
 * Exposes the selected account transaction of an object source as a page titled by a resource
 * lookup. The base view model is built from that source's unit of work provider and selected item,
 * and a change log writer is set up for the same source.
 */
using PortfolioManager.DatabaseModel;

public sealed class AccountTransactionsPage : AccountTransactionViewModel<Tab>
{
    private readonly IModelObjectSource<AccountTransactionObject> _accountTransactionObjects;
    private readonly ChangeLogWriter<AccountTransactionObject> _changeLogWriter;

    public AccountTransactionsPage(
        Tab tab,
        ViewContext2 viewContext,
        IModelObjectSource<AccountTransactionObject> accountTransactionObjects)
        : base(
            tab,
            viewContext,
            accountTransactionObjects.GetUnitOfWorkProvider(),
            accountTransactionObjects.SelectedItem())
    {
        _accountTransactionObjects = accountTransactionObjects;
        // The change log writer is tied to the current session user and to the same source whose
        // selection the page edits.
        _changeLogWriter = AccountTransactionsView.CreateChangeLogWriter(Session.UserObject, _accountTransactionObjects);
    }

    public override string Title => StringResolver.GetString(-997544092);
}
