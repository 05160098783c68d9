/*
 * Gives one user's incomes in three forms. The first is a repository filtered by the user's Oid,
 * whose new items are built by the supplied function and linked to the user. The other two are
 * lists that split settled incomes from pending ones. All three are created on first use. Static
 * helpers create or sync the records that assign an income's quantity to open trades. The class
 * registers for ReloadIncomes reload requests, and OnRelevantChange refreshes the repository if it
 * already exists, then raises Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using Views;

public partial class IncomeCollectionViewModel<TIncomeObject, TIncomeBaseObject> : DataSourceBase
    where TIncomeObject : TIncomeBaseObject where TIncomeBaseObject : IncomeBaseObject
{
    private readonly PropertyChangedLinks propertyChangedLinks;
    private readonly UserObject userObject;
    private readonly Func<UnitOfWork, TIncomeObject> incomeFunc;
    private readonly DeferredValue<IObjectRepository<TIncomeBaseObject>> incomes;
    /// <summary>
    /// These fields are not readonly because SetupIncomeLists assigns them outside the constructor,
    /// although the constructor is what calls it.
    /// </summary>
    private DeferredValue<UnitOfWorkList<TIncomeBaseObject>> activeIncomes;
    private DeferredValue<UnitOfWorkList<TIncomeBaseObject>> inactiveIncomes;

    public IncomeCollectionViewModel(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject,
        Func<UnitOfWork, TIncomeObject> incomeFunc)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        // The callback passed to PropertyChangedLinks throws NotSupportedException, so any link
        // that invokes it fails.
        propertyChangedLinks = new PropertyChangedLinks(_ =>
        {
            throw new NotSupportedException();
        });
        this.userObject = userObject;
        this.incomeFunc = incomeFunc;
        incomes = CreateIncomes(unitOfWorkProvider, userObject);
        SetupIncomeLists(unitOfWorkProvider, userObject);
        RegisterWeakListener(ReloadRequestType.ReloadIncomes);
    }

    private DeferredValue<IObjectRepository<TIncomeBaseObject>> CreateIncomes(
        IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        return new DeferredValue<IObjectRepository<TIncomeBaseObject>>(
            () => CreateIncomeRepository(unitOfWorkProvider, userObject));
    }

    /// <summary>
    /// The user's incomes; new ones are made by the income function and belong to the user.
    /// </summary>
    private IObjectRepository<TIncomeBaseObject> CreateIncomeRepository(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        IObjectRepository<TIncomeBaseObject> repository = unitOfWorkProvider.GetObjectsByCriteria<TIncomeBaseObject>(
            unitOfWork => new BinaryOperator("UserObject.Oid", userObject.Oid));
        // Items of type TIncomeObject created through the repository come from
        // CreateIncomeFactory. This means they are built by incomeFunc and given the user.
        repository.AddMapping(typeof(TIncomeObject), CreateIncomeFactory(userObject, incomeFunc));
        // The refresh is bound with ApplyIncomeFilters and the ReloadIncomes request type, tying
        // the repository's rules to the same reload requests the constructor registers for.
        BindRefresh(repository, ApplyIncomeFilters, ReloadRequestType.ReloadIncomes);
        return repository;
    }

    /// <summary>
    /// The user's settled incomes for the active list, the pending ones for the other.
    /// </summary>
    private static IQueryable<TIncomeBaseObject> QueryIncomes(UnitOfWork session, XPQuery<TIncomeBaseObject> query,
        UserObject userObject, bool isActive)
    {
        // When isActive is true, the test IsPending != true keeps settled incomes. When it is
        // false, it keeps pending ones, so the two lists never share an item.
        return query.Where(income => income.UserObject.Oid == userObject.Oid && income.IsPending != isActive);
    }

    /// <summary>
    /// The user's incomes paid within the range, leaving pending ones out when asked to.
    /// </summary>
    private IEnumerable<TIncomeBaseObject> FilterIncomes(bool isFilteredByIsPending, UserObject userObject, ITimeValidator timeValidator)
    {
        // This filters the already loaded repository collection in memory. Pending incomes are
        // dropped only when isFilteredByIsPending is true; with false, a pending income inside the
        // range is kept.
        return GetIncomes().DatabaseModelObjectCollection.Where(income => income.UserObject == userObject
            && !(isFilteredByIsPending && income.IsPending)
            && timeValidator.IsWithinRange(income.IncomePaymentDate));
    }

    private static ModelObjectFactory<TIncomeBaseObject> CreateIncomeFactory(UserObject userObject,
        Func<UnitOfWork, TIncomeObject> incomeFunc)
    {
        return new ModelObjectFactory<TIncomeBaseObject>((unitOfWork, args) =>
        {
            TIncomeObject income = incomeFunc(unitOfWork);
            // The user is resolved through GetModelObject for the same unit of work the income was
            // created in.
            income.UserObject = GetModelObject(unitOfWork, userObject);
            return income;
        });
    }

    private void SetupIncomeLists(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        activeIncomes = CreateIncomeList(unitOfWorkProvider, userObject, true);
        inactiveIncomes = CreateIncomeList(unitOfWorkProvider, userObject, false);
    }

    private static DeferredValue<UnitOfWorkList<TIncomeBaseObject>> CreateIncomeList(
        IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject, bool isActive)
    {
        return new DeferredValue<UnitOfWorkList<TIncomeBaseObject>>(() =>
        {
            UnitOfWork unitOfWork = unitOfWorkProvider.GetUnitOfWork();
            var incomeList = new UnitOfWorkList<TIncomeBaseObject>(unitOfWork,
                (UnitOfWork session, XPQuery<TIncomeBaseObject> query) =>
                    QueryIncomes(session, query, userObject, isActive));
            // All matching incomes are loaded when the list is first read, not on later access.
            incomeList.LoadAndMarkAll();
            return incomeList;
        });
    }

    public IObjectRepository<TIncomeBaseObject> GetIncomes()
    {
        return incomes.Value;
    }

    public SortableBindingList<TIncomeBaseObject> GetActiveIncomes()
    {
        return activeIncomes.Value.GetBindingList();
    }

    public SortableBindingList<TIncomeBaseObject> GetInactiveIncomes()
    {
        return inactiveIncomes.Value.GetBindingList();
    }

    public static void CreateAssignedQuantities(UnitOfWork unitOfWork, TIncomeBaseObject income,
        IEnumerable<AssignedIncomeQuantityModel> assignedIncomeQuantityModels)
    {
        // Each model gets a new record tied to unitOfWork, including models with a zero quantity,
        // unlike SyncAssignedQuantities, which skips or deletes them.
        foreach (AssignedIncomeQuantityModel item in assignedIncomeQuantityModels)
        {
            var assignedIncomeQuantityObject = new AssignedIncomeQuantityObject(unitOfWork)
            {
                IncomeBaseObject = income,
                OpenTradeBaseObject = item.OpenTradeBaseObject,
                Quantity = item.Quantity
            };
        }
    }

    public static void SyncAssignedQuantities(UnitOfWork unitOfWork, TIncomeBaseObject income,
        IEnumerable<AssignedIncomeQuantityModel> assignedIncomeQuantityModels)
    {
        AssignedIncomeQuantityObject assignedIncomeQuantityObject;
        // The existing records are keyed by open trade ID. If two of them point to the same trade,
        // Dictionary.Add throws ArgumentException.
        var assignments = new Dictionary<ModelKey<OpenTradeBaseObject>, AssignedIncomeQuantityObject>();
        foreach (AssignedIncomeQuantityObject item in income.AssignedIncomeQuantityObjects)
        {
            ModelKey<OpenTradeBaseObject> typeSafeId = item.OpenTradeBaseObject
                .TypeSafeOpenTradeBaseObjectID;
            assignments.Add(typeSafeId, item);
        }
        foreach (AssignedIncomeQuantityModel item in assignedIncomeQuantityModels)
        {
            ModelKey<OpenTradeBaseObject> typeSafeId = item.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID;
            // There are four cases. A new trade with quantity above zero gets a record, and one
            // with zero or less is skipped. An existing record is updated when the quantity is
            // above zero and deleted otherwise. Existing records whose trade has no model are left
            // as they are.
            if (!assignments.TryGetValue(typeSafeId, out assignedIncomeQuantityObject))
            {
                if (item.Quantity > 0.0m)
                {
                    assignedIncomeQuantityObject = new AssignedIncomeQuantityObject(unitOfWork);
                    assignedIncomeQuantityObject.IncomeBaseObject = income;
                    assignedIncomeQuantityObject.OpenTradeBaseObject = item.OpenTradeBaseObject;
                    assignedIncomeQuantityObject.Quantity = item.Quantity;
                }
            }
            else if (item.Quantity > 0.0m)
            {
                assignedIncomeQuantityObject.Quantity = item.Quantity;
            }
            else
            {
                assignedIncomeQuantityObject.DeleteFromSession();
            }
        }
    }

    public IModelHolder<TIncomeBaseObject> GetIncomeObjectSet()
    {
        return GetUnitOfWorkProvider().GetObjectSet<TIncomeBaseObject>(GetIncomes());
    }

    public IObjectCollection<TIncomeBaseObject, TIncomeBaseObject> GetChildIncomeCollection(TIncomeBaseObject selectedItem)
    {
        return GetUnitOfWorkProvider().GetChildCollection<TIncomeBaseObject, TIncomeBaseObject>(GetIncomes(), selectedItem);
    }

    public IModelCollection<TIncomeBaseObject, TIncomeBaseObject> GetNestedIncomeCollection(TIncomeBaseObject selectedItem)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<TIncomeBaseObject, TIncomeBaseObject>(GetIncomes(), selectedItem);
    }

    public IEnumerable<TIncomeBaseObject> GetFilteredIncomes(bool isFilteredByIsPending, ITimeValidator timeValidator)
    {
        return FilterIncomes(isFilteredByIsPending, userObject, timeValidator);
    }

    public override void OnRelevantChange()
    {
        // Refreshing the list only when the repository already exists avoids building it just to
        // refresh it.
        if (incomes.HasValue())
        {
            GetIncomes().Refresh();
        }
        // Changed is raised every time, whether or not the repository was refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }

    private void MarkIncomesForReload()
    {
        // This marks the ReloadIncomes request type for refresh, the same type bound to the
        // repository.
        MarkForRefresh(ReloadRequestType.ReloadIncomes);
    }

    private static void ApplyIncomeFilters(RecordRuleSet<TIncomeBaseObject> rules)
    {
        // The primary predicate is true for an income that is neither pending nor changed. For
        // example, IsPending false with HasIsPendingChanged false gives true. It is also true for
        // one that is pending, changed, and has at least one non-pending open share trade.
        rules.SetPrimaryPredicate(item => !(item.IsPending || item.HasIsPendingChanged)
            || item.IsPending && item.HasIsPendingChanged && item.OpenShareTradeObjects.Any(trade => !trade.IsPending));
        // The secondary predicate needs a settled income with at least one non-pending open share
        // trade.
        rules.SetSecondaryPredicate(item => !item.IsPending
            && item.OpenShareTradeObjects.Any(trade => !trade.IsPending));
        // The tertiary predicate needs a changed pending flag plus at least one non-pending open
        // share trade, whatever the current IsPending value is.
        rules.SetTertiaryPredicate(item => item.HasIsPendingChanged
            && item.OpenShareTradeObjects.Any(trade => !trade.IsPending));
    }
}
