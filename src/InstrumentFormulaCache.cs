/*
 * Caches the InstrumentFormulaObject repository, loading it lazily and refreshing it on
 * ReloadInstrumentFormulas requests. The constructor only builds the deferred loader and registers
 * a weak listener; the first read through GetFormulaSet fetches the objects, adds a factory
 * mapping and binds refresh. OnRelevantChange refreshes the repository only if it is already
 * loaded, then raises Changed. Static helpers build change-log writers and run name or
 * instrument-type lookups on a caller-supplied unit of work.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Views;

public sealed class InstrumentFormulaCache :
    DataSourceBase
{
    /// <summary>
    /// Filled by the delegate from LoadInstrumentFormulas; OnRelevantChange checks HasValue so a
    /// change notification does not itself trigger the load.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<InstrumentFormulaObject>> instrumentFormulas;

    public InstrumentFormulaCache(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages) :
        base(unitOfWorkProvider, subscribeToMessages)
    {
        instrumentFormulas = LoadInstrumentFormulas(unitOfWorkProvider);

        RegisterWeakListener(ReloadRequestType.ReloadInstrumentFormulas);
    }

    private DeferredValue<IObjectRepository<InstrumentFormulaObject>> LoadInstrumentFormulas(IUnitOfWorkProvider unitOfWorkProvider)
    {
        return new DeferredValue<IObjectRepository<InstrumentFormulaObject>>(() =>
        {
            var loadedEntities = unitOfWorkProvider.GetObjects<InstrumentFormulaObject>();

            // The factory passes only the unit of work to the constructor; the arguments it
            // receives are ignored.
            loadedEntities.AddMapping(typeof(InstrumentFormulaObject), new ModelObjectFactory<InstrumentFormulaObject>((unitOfWork, arguments) => new InstrumentFormulaObject(unitOfWork)));

            // Binding inside the delegate means refresh is wired only to the repository that was
            // actually loaded.
            BindRefresh(loadedEntities, new[] { ReloadRequestType.ReloadInstrumentFormulas });

            return loadedEntities;
        });
    }

    public IObjectRepository<InstrumentFormulaObject> GetFormulaSet()
    {
        return instrumentFormulas.Value;
    }

    public IModelHolder<InstrumentFormulaObject> GetFormulaObjectSet()
    {
        // This getter and the two collection getters below all go through GetFormulaSet, so
        // calling any of them loads the repository if it is not loaded yet.
        return GetUnitOfWorkProvider().GetObjectSet<InstrumentFormulaObject>(GetFormulaSet());
    }

    public IObjectCollection<InstrumentFormulaObject, InstrumentFormulaObject> GetChildFormulaCollection(InstrumentFormulaObject instrumentFormula)
    {
        return GetUnitOfWorkProvider().GetChildCollection<InstrumentFormulaObject, InstrumentFormulaObject>(GetFormulaSet(), instrumentFormula);
    }

    public IModelCollection<InstrumentFormulaObject, InstrumentFormulaObject> GetNestedFormulaCollection(InstrumentFormulaObject instrumentFormula)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<InstrumentFormulaObject, InstrumentFormulaObject>(GetFormulaSet(), instrumentFormula);
    }

    public static ChangeLogWriter<InstrumentFormulaObject> CreateChangeLogWriter(UserObject user, IObjectEvents<InstrumentFormulaObject> provider)
    {
        return new ChangeLogWriter<InstrumentFormulaObject>(user, true, StringResolver.GetString(-997518181), provider);
    }

    public static ChangeLogWriter<InstrumentFormulaObject> CreateChangeLogWriter
    (
        UserObject user,
        IObjectEvents<InstrumentFormulaObject> provider,
        InstrumentFormulaObject instrumentFormula,
        IObjectRepository<OutputFieldFormulaObject> outputFieldFormulas
    )
    {
        // Builds the base writer first, then adds the association from this formula to the given
        // output field formulas.
        var changeLog = CreateChangeLogWriter(user, provider);

        changeLog.AddAssociation<OutputFieldFormulaObject>(instrumentFormula, StringResolver.GetString(-997518206), StringResolver.GetString(-997517972), outputFieldFormulas);

        return changeLog;
    }

    /// <summary>
    /// The query is returned unexecuted; XPQuery runs it when enumerated, so each enumeration reads
    /// the data again.
    /// </summary>
    public static IEnumerable<InstrumentFormulaObject> QueryByInstrumentType(UnitOfWork unitOfWork, bool inTransaction, InstrumentType instrumentType)
    {
        return new XPQuery<InstrumentFormulaObject>(unitOfWork, inTransaction).Where(instrument => instrument.InstrumentType == instrumentType);
    }

    public static IEnumerable<InstrumentFormulaObject> QueryByName(UnitOfWork unitOfWork, bool inTransaction, string name)
    {
        return new XPQuery<InstrumentFormulaObject>(unitOfWork, inTransaction).Where(instrument => instrument.Name == name);
    }

    /// <summary>
    /// Only the first match is taken; with no match the out value is null and the result false.
    /// </summary>
    public static bool TryFindByName(UnitOfWork unitOfWork, bool inTransaction, string name, out InstrumentFormulaObject instrumentFormula)
    {
        var result = QueryByName(unitOfWork, inTransaction, name);

        instrumentFormula = result.FirstOrDefault();

        return instrumentFormula != null;
    }

    public override void OnRelevantChange()
    {
        // Skipping an unloaded set avoids loading it just to refresh it, while listeners are still
        // notified either way.
        if (instrumentFormulas.HasValue())
        {
            GetFormulaSet().Refresh();
        }

        RaiseChanged(this, EventArgs.Empty);
    }
}
