/*
 * Exposes one user's accounts as a repository that is built on first use, plus lists of open and
 * closed accounts filtered from it. The repository loads only accounts whose owner Oid matches the
 * user, and its factory creates new accounts owned by that user, open, and in the user's currency.
 * Both lists and the collection helpers read the repository, so touching any of them builds it.
 * Reload notices refresh the repository only once it exists and then raise Changed. Static helpers
 * query accounts by owner and name directly through XPO.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using JetBrains.Annotations;
using PortfolioManager.DatabaseModel;
using Views;

public sealed class AccountListModel2 : DataSourceBase
{
  readonly DeferredValue<FilteredView<AccountObject>> activeAccounts;
  readonly DeferredValue<FilteredView<AccountObject>> inactiveAccounts;
  readonly DeferredValue<IObjectRepository<AccountObject>> accounts;
  public AccountListModel2(IUnitOfWorkProvider provider, bool subscribeToMessages, UserObject user)
    : base(provider, subscribeToMessages)
  {
    // The repository must be assigned first, since both views are handed this same deferred value
    // and read its Value when they are first built.
    accounts = CreateAccountRepository(provider, user);
    activeAccounts = CreateActiveView(accounts);
    inactiveAccounts = CreateInactiveView(accounts);
    RegisterWeakListener(ReloadRequestType.ReloadAccounts);
  }
  [NotNull]
  DeferredValue<IObjectRepository<AccountObject>> CreateAccountRepository([NotNull] IUnitOfWorkProvider provider, [NotNull] UserObject user)
  {
    var value = new DeferredValue<IObjectRepository<AccountObject>>(() =>
      {
        var factory = new ModelObjectFactory<AccountObject>((uow, objects) =>
        {
          // The owner is fetched through the same unit of work the new account is created in.
          var ao = new AccountObject(uow)
          {
            UserObject = GetModelObject<UserObject>(uow, user),
            Status = AccountStatusType.Open
          };

          // This runs after the initializer because it reads UserObject, which the initializer has
          // just set.
          ao.CurrencyObject = ao.UserObject.CurrencyObject;

          return ao;
        });
        // The criteria compares the property path UserObject.Oid with the user's Oid, so accounts
        // of other users are never loaded.
        var repository = provider.GetObjectsByCriteria<AccountObject>(uow => new BinaryOperator(nameof(AccountObject.UserObject) + "." + nameof(LightModelObjectBase.Oid),
          user.Oid));
        repository.AddMapping(typeof(AccountObject), factory);
        // Ties this repository to the ReloadAccounts request type that the constructor also
        // listens for.
        BindRefresh(repository, ReloadRequestType.ReloadAccounts);
        return repository;
      }
    );
    return value;
  }
  [NotNull]
  static DeferredValue<FilteredView<AccountObject>> CreateActiveView([NotNull] DeferredValue<IObjectRepository<AccountObject>> source)
  {
    // Builds a view over the repository's collection that keeps only accounts whose Status is
    // Open.
    var view = new DeferredValue<FilteredView<AccountObject>>(() => new FilteredView<AccountObject>(ao => ao.Status == AccountStatusType.Open, source.Value.DatabaseModelObjectCollection));
    return view;
  }
  [NotNull]
  static DeferredValue<FilteredView<AccountObject>> CreateInactiveView([NotNull] DeferredValue<IObjectRepository<AccountObject>> source)
  {
    // Builds a view over the same collection that keeps only accounts whose Status is Closed.
    var view = new DeferredValue<FilteredView<AccountObject>>(() => new FilteredView<AccountObject>(ao => ao.Status == AccountStatusType.Closed, source.Value.DatabaseModelObjectCollection));
    return view;
  }
  public IObjectRepository<AccountObject> GetAllAccounts()
  {
    return accounts.Value;
  }

  [NotNull]
  public SortableBindingList<AccountObject> ActiveAccountObjects
  {
    get
    {
      return activeAccounts.Value.GetFiltered();
    }
  }

  [NotNull]
  public SortableBindingList<AccountObject> InactiveAccountObjects
  {
    get
    {
      return inactiveAccounts.Value.GetFiltered();
    }
  }

  [NotNull]
  public IModelHolder<AccountObject> GetAccountObjectSet()
  {
    // Each of these collection helpers goes through GetAllAccounts, so the first call builds the
    // repository.
    return GetUnitOfWorkProvider().GetObjectSet<AccountObject>(GetAllAccounts());
  }
  [NotNull]
  public IObjectCollection<AccountObject, AccountObject> GetChildAccountCollection(AccountObject account)
  {
    return GetUnitOfWorkProvider().GetChildCollection<AccountObject, AccountObject>(GetAllAccounts(), account);
  }
  [NotNull]
  public IModelCollection<AccountObject, AccountObject> GetNestedAccountCollection(AccountObject account)
  {
    return GetUnitOfWorkProvider().GetNestedCollection<AccountObject, AccountObject>(GetAllAccounts(),
      account);
  }
  [NotNull]
  public static ChangeLogWriter<AccountObject> CreateChangeLogWriter([NotNull] UserObject user,
    [NotNull] IObjectEvents<AccountObject> events)
  {
    return new ChangeLogWriter<AccountObject>(user, false, StringResolver.GetString(-997518613), events);
  }
  [NotNull]
  public static System.Collections.Generic.IEnumerable<AccountObject> QueryAccountsByUserAndName(
    [NotNull] UnitOfWork session, bool inTransaction, ModelKey<UserObject> user,
    string name)
  {
    // Results are sorted by CreatedAt in ascending order, so the earliest-created match comes
    // first.
    return new XPQuery<AccountObject>(session, inTransaction).Where(account => account.UserObject.Oid == user.Oid && account.Name == name).OrderBy(account => account.CreatedAt);
  }

  public static bool TryGetFirstAccount([NotNull] UnitOfWork session, bool inTransaction, [NotNull] ModelKey<UserObject> user, [NotNull] string name, out AccountObject account)
  {
    System.Collections.Generic.IEnumerable<AccountObject> found = QueryAccountsByUserAndName(session, inTransaction, user, name);
    // With two accounts of the same name, this returns the one created earlier.
    account = found.FirstOrDefault();
    // When nothing matches, account is null and the method returns false.
    return account != null;
  }

  public override void OnRelevantChange()
  {
    // Only refresh the list when the repository has already been built, so a change notice never
    // forces the first load.
    if(accounts.HasValue())
    {
      GetAllAccounts().Refresh();
    }

    // Listeners are notified even when the repository has not been built yet.
    RaiseChanged(this, EventArgs.Empty);
  }
}
