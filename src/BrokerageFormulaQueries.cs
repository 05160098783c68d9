using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Data source for brokerage formulas. The shared repository is built on first use and is refreshed
/// when ReloadBrokerageFormulas changes are raised.
/// </summary>
public sealed class BrokerageFormulaQueries : DataSourceBase
{
    private readonly DeferredValue<IObjectRepository<BrokerageFormulaObject>> lazyAllBrokerageFormulas;

    public BrokerageFormulaQueries(IUnitOfWorkProvider provider, bool subscribeToMessages)
        : base(provider, subscribeToMessages)
    {
        // Deferred so that no query runs until GetFormulaList is first called.
        this.lazyAllBrokerageFormulas = this.CreateLazyAllBrokerageFormulas(provider);
        this.RegisterWeakListener(Views.ReloadRequestType.ReloadBrokerageFormulas);
    }

    private static ModelObjectFactory<BrokerageFormulaObject> CreateFormulaFactory()
    {
        return (unitOfWork, arguments) => new BrokerageFormulaObject(unitOfWork);
    }

    private DeferredValue<IObjectRepository<BrokerageFormulaObject>> CreateLazyAllBrokerageFormulas(IUnitOfWorkProvider provider)
    {
        return new DeferredValue<IObjectRepository<BrokerageFormulaObject>>(() =>
        {
            IObjectRepository<BrokerageFormulaObject> collection = provider.GetObjects<BrokerageFormulaObject>();
            // New items in this repository are built from the unit of work alone; the loader
            // ignores its arguments.
            collection.AddMapping(typeof(BrokerageFormulaObject), CreateFormulaFactory());
            this.BindRefresh(collection, new[] { Views.ReloadRequestType.ReloadBrokerageFormulas });
            return collection;
        });
    }

    public IObjectRepository<BrokerageFormulaObject> GetFormulaList()
    {
        return this.lazyAllBrokerageFormulas.Value;
    }

    public IModelHolder<BrokerageFormulaObject> GetFormulaObjectSet()
    {
        return this.GetUnitOfWorkProvider().GetObjectSet<BrokerageFormulaObject>(this.GetFormulaList());
    }

    public IObjectCollection<BrokerageFormulaObject, BrokerageFormulaObject> GetChildFormulaCollection(BrokerageFormulaObject obj)
    {
        return this.GetUnitOfWorkProvider().GetChildCollection<BrokerageFormulaObject, BrokerageFormulaObject>(this.GetFormulaList(), obj);
    }

    public IModelCollection<BrokerageFormulaObject, BrokerageFormulaObject> GetNestedFormulaCollection(BrokerageFormulaObject obj)
    {
        return this.GetUnitOfWorkProvider().GetNestedCollection<BrokerageFormulaObject, BrokerageFormulaObject>(this.GetFormulaList(), obj);
    }

    public static ChangeLogWriter<BrokerageFormulaObject> CreateChangeLogWriter(UserObject user, IObjectEvents<BrokerageFormulaObject> events)
    {
        return new ChangeLogWriter<BrokerageFormulaObject>(
            user,
            true,
            "BrokerageFormulas",
            events);
    }

    /// <summary>
    /// This is the same writer as CreateChangeLogWriter(user, events), but it also records a new-item event that
    /// links obj to the TradeExpenseFormulas through "Reference".
    /// </summary>
    public static ChangeLogWriter<BrokerageFormulaObject> CreateChangeLogWriter(
        UserObject user,
        IObjectEvents<BrokerageFormulaObject> events,
        BrokerageFormulaObject obj,
        IObjectRepository<TradeExpenseFormulaObject> formulas)
    {
        ChangeLogWriter<BrokerageFormulaObject> writer = CreateChangeLogWriter(user, events);
        writer.AddAssociation<TradeExpenseFormulaObject>(obj, "TradeExpenseFormulas", "Reference", formulas);
        return writer;
    }

    public static IEnumerable<BrokerageFormulaObject> QueryFormulasByName(
        UnitOfWork uow,
        bool inTransaction,
        string name)
    {
        // Names are not treated as unique here. Sorting by CreatedAt puts the earliest-created
        // formula with this name first.
        return new XPQuery<BrokerageFormulaObject>(uow, inTransaction)
            .Where(p => p.Name == name)
            .OrderBy(p => p.CreatedAt);
    }

    /// <summary>
    /// Returns false and sets brokerageFormula to null when no formula has that name. If several
    /// match, the oldest one is returned.
    /// </summary>
    public static bool TryFindFormulaByName(UnitOfWork uow, bool inTransaction, string name, out BrokerageFormulaObject brokerageFormula)
    {
        IEnumerable<BrokerageFormulaObject> collection = QueryFormulasByName(
            uow,
            inTransaction,
            name);

        brokerageFormula = collection.FirstOrDefault();
        return brokerageFormula != null;
    }

    public static bool FormulaExistsByName(UnitOfWork uow, bool inTransaction, string name)
    {
        BrokerageFormulaObject formula;
        return TryFindFormulaByName(uow, inTransaction, name, out formula);
    }

    public override void OnRelevantChange()
    {
        // The list is refreshed only if the repository already exists. Calling GetFormulaList
        // otherwise would force a load just to refresh it.
        if (this.lazyAllBrokerageFormulas.HasValue())
        {
            this.GetFormulaList().Refresh();
        }

        // Listeners are notified even when nothing had been loaded yet.
        this.RaiseChanged(this, EventArgs.Empty);
    }
}
