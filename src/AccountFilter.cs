/*
 * Builds the collection of business-model accounts for the session's user and narrows it with
 * predicates. The constructor fills the collection first, and each Filter method then registers
 * one predicate through AddFilter.
 */
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class AccountFilter : BusinessModelCollection<Account>
{
    /// <summary>
    /// Starts with every account of the session's user; the filters below narrow it.
    /// </summary>
    public AccountFilter(IBusinessModelState businessModelState)
        : base(businessModelState)
    {
        // Database accounts are turned into business accounts through the model cache's
        // GetOrCreateAccount rather than being constructed here.
        AddRange(businessModelState.Session.GetAccountListModel().GetAllAccounts().DatabaseModelObjectCollection
            .Select(a => businessModelState.BusinessModelCache.GetOrCreateAccount(businessModelState, a)));
    }

    public void FilterByAccountObjects(ModelKey<AccountObject>[] accountObjects)
    {
        AddFilter(account =>
            accountObjects.Contains(account.AccountObject.TypeSafeAccountObjectID));
    }

    public void FilterByNames(string[] names)
    {
        // Array Contains uses the default string comparer, so matching is exact and
        // case-sensitive: "Cash" does not match "cash".
        AddFilter(account => names.Contains(account.Name));
    }

    public void FilterOpenAccounts()
    {
        FilterByStatus(AccountStatusType.Open);
    }

    public void FilterClosedAccounts()
    {
        FilterByStatus(AccountStatusType.Closed);
    }

    public void FilterByStatus(AccountStatusType status)
    {
        AddFilter(account => account.Status == status);
    }
}
