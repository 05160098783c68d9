using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Provides the presentation model of the account list with access to the currencies 
/// and a change log of the accounts.
/// </summary>
public sealed class AccountListModel : AccountEditViewModel<IDataBindable>
{
    #region Fields
    private readonly IObjectRepository<AccountObject> _accounts;
    private readonly ChangeLogWriter<AccountObject> _changeLog;
    #endregion

    #region Constructors and Finalizers
    /// <summary>
    /// Initializes a new instance of the AccountListModel class.
    /// </summary>
    /// <param name="view">The bound view.</param>
    /// <param name="context">The view context.</param>
    /// <param name="accounts">The account repository.</param>
    public AccountListModel(IDataBindable view, ViewContext2 context, IObjectRepository<AccountObject> accounts)
        : base(view, context, accounts.GetUnitOfWorkProvider(), CreateAccount(accounts))
    {
        _accounts = accounts;
        // The change log is bound to the current session user and to this same repository.
        _changeLog = AccountListModel2.CreateChangeLogWriter(Session.UserObject, _accounts);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the collection of currency objects.
    /// </summary>
    public SortableBindingList<CurrencyObject> CurrencyObjects
    {
        // Read through the session catalog on every access; no copy is cached in this model.
        get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; }
    }
    #endregion

    #region Methods
    private static AccountObject CreateAccount(IObjectRepository<AccountObject> accounts)
    {
        // Called before the base constructor runs, so it can use only the repository argument, not
        // instance fields.
        return accounts.CreateObject<AccountObject>(Array.Empty<object>());
    }
    #endregion
}
