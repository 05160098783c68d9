/*
 * Builds an account edit view model from a model-object source and sets up a change-log writer for
 * the session's current user.
 */
using PortfolioManager.DatabaseModel;

public sealed class AccountDataSource : AccountEditViewModel<IValidatable>
{
	private readonly IModelObjectSource<AccountObject> accountSource;
	private readonly ChangeLogWriter<AccountObject> changeLog;

	public AccountDataSource(IValidatable validatable, ViewContext2 context, IModelObjectSource<AccountObject> source) : base(validatable, context, source.GetUnitOfWorkProvider(), source.SelectedItem())
	{
		accountSource = source;
		// The writer receives accountSource, so the field must be assigned on the line above
		// before this call.
		changeLog = AccountListModel2.CreateChangeLogWriter(Session.UserObject, accountSource);
	}
}
