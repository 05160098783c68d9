using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using PortfolioManager.Collection;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using Views;

/// <summary>
/// Data source for formulas: a lazily loaded cache, a view grouped by parameter, name lookups and
/// change log writers.
/// </summary>
public sealed class FormulaRepository : DataSourceBase
{
  private readonly DeferredValue<IObjectRepository<FormulaObject>> formulas;
  private readonly DeferredValue<SynchronizedGroupedObjectsView<BaseDomainEntry, FormulaObject>> formulasByGroup;

  public FormulaRepository(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages) : base(unitOfWorkProvider, subscribeToMessages) {
    // The grouped view reads the cache lazily, so the cache must exist first.
    formulas = CreateFormulaCache(unitOfWorkProvider);
    formulasByGroup = CreateGroupedView(formulas);

    // Listens for the same invalidation event that the cache is bound to, so a reload also reaches
    // OnRelevantChange.
    RegisterWeakListener(ReloadRequestType.ReloadFormulas);
  }

  private FormulaObject CreateFormula(UnitOfWork unitOfWork, object[] p) {
    return new FormulaObject(unitOfWork);
  }

  private DeferredValue<IObjectRepository<FormulaObject>> CreateFormulaCache(IUnitOfWorkProvider unitOfWorkProvider) {
    // Loading is deferred until first access, so constructing the repository does not query the
    // database.
    return new DeferredValue<IObjectRepository<FormulaObject>>(() => {
                                                                 var ret =
                                                                   unitOfWorkProvider
                                                                    .GetObjects<FormulaObject>();
                                                                 // New formulas created through the cache get the
                                                                 // unit of work passed in; the extra arguments are
                                                                 // ignored.
                                                                 ret.AddMapping(typeof(FormulaObject), new ModelObjectFactory<FormulaObject>(CreateFormula));
                                                                 BindRefresh(ret, new[] { ReloadRequestType.ReloadFormulas });
                                                                 return ret;});
  }

  private static DeferredValue<SynchronizedGroupedObjectsView<BaseDomainEntry, FormulaObject>> CreateGroupedView(DeferredValue<IObjectRepository<FormulaObject>> databaseModelObjectCollection) {
    // Groups by BaseDomainEntry and stays synchronized with the underlying collection as formulas
    // are added or removed.
    return new DeferredValue<SynchronizedGroupedObjectsView<BaseDomainEntry, FormulaObject>>(() => new SynchronizedGroupedObjectsView<BaseDomainEntry, FormulaObject>(formulaObject => formulaObject.BaseDomainEntry, databaseModelObjectCollection.Value.DatabaseModelObjectCollection));
  }

  public IObjectRepository<FormulaObject> Formulas() {
    return formulas.Value;
  }

  public SynchronizedGroupedObjectsView<BaseDomainEntry, FormulaObject> FormulasByGroup() {
    return formulasByGroup.Value;
  }

  /// <summary>
  /// Never returns null: an unknown or empty group yields a new empty collection that is not tied
  /// to the view and will not receive later additions.
  /// </summary>
  public NotifyingReadOnlyCollection<FormulaObject> GetFormulasForParameter(BaseDomainEntry baseDomainEntry)
  {
    var values = FormulasByGroup().ObjectsByGroup;
    return values.TryGetValue(baseDomainEntry, out var v) ? v : new NotifyingReadOnlyCollection<FormulaObject>(new ObservableList<FormulaObject>());
  }

  public IModelHolder<FormulaObject> GetFormulaObjectSet() {
    return GetUnitOfWorkProvider().GetObjectSet<FormulaObject>(Formulas());
  }

  public IObjectCollection<FormulaObject, FormulaObject> GetChildFormulaCollection(FormulaObject formulaObject) {
    return GetUnitOfWorkProvider().GetChildCollection<FormulaObject, FormulaObject>(Formulas(), formulaObject);
  }

  public IModelCollection<FormulaObject, FormulaObject> GetNestedFormulaCollection(FormulaObject formulaObject) {
    return GetUnitOfWorkProvider().GetNestedCollection<FormulaObject, FormulaObject>(Formulas(), formulaObject);
  }

  public static ChangeLogWriter<FormulaObject> CreateChangeLogWriter(UserObject currentUserObject, IObjectEvents<FormulaObject> listOfFormulasBeingEdited)
  {
    return new ChangeLogWriter<FormulaObject>(currentUserObject, true, StringResolver.GetString(-997518331), listOfFormulasBeingEdited);
  }

  /// <summary>
  /// Adds tracking of includes and parameters belonging to the given formula on top of the basic
  /// writer.
  /// </summary>
  public static ChangeLogWriter<FormulaObject> CreateChangeLogWriter(UserObject currentUserObject, IObjectEvents<FormulaObject> listOfFormulasBeingEdited,
                                                                FormulaObject child,
                                                                IObjectRepository<IncludeObject> listOfIncludesBeingEdited,
                                                                IObjectRepository<ParameterObject> listOfParametersBeingEdited)
  {
    var writer = CreateChangeLogWriter(currentUserObject, listOfFormulasBeingEdited);
    writer.AddAssociation(child
                      , StringResolver.GetString(-997518093)
                      , StringResolver.GetString(-997518112)
                      , listOfIncludesBeingEdited);
    writer.AddAssociation(child
                      , StringResolver.GetString(-997518114)
                      , StringResolver.GetString(-997518143)
                      , listOfParametersBeingEdited);

    return writer;
  }

  /// <summary>
  /// Keys are copied to an array; the last argument asks the session not to force a reload of
  /// objects already loaded.
  /// </summary>
  public ICollection GetFormulasByKeys(IEnumerable<int> keys)
  {
    XPClassInfo classInfo = GetUnitOfWorkProvider().GetUnitOfWork().GetClassInfo<FormulaObject>();
    return GetUnitOfWorkProvider().GetUnitOfWork().GetObjectsByKey(classInfo, keys.ToArray(), false);
  }

  /// <summary>
  /// Orders by creation time so that, when several formulas share a name, the oldest comes first.
  /// </summary>
  public static IEnumerable<FormulaObject> QueryFormulasByName(UnitOfWork unitOfWork, bool inTransaction, string name)
  {
    return from formula in new XPQuery<FormulaObject>(unitOfWork, inTransaction)
           where formula.Name == name
           orderby formula.CreatedAt
           select formula;
  }

  /// <summary>
  /// Returns the oldest formula with that name, or false with null when there is none.
  /// </summary>
  public static bool TryGetFormulaByName(UnitOfWork unitOfWork, bool inTransaction, string name, out FormulaObject potentialFormulaObject)
  {
    var formulas = QueryFormulasByName(unitOfWork, inTransaction, name);
    potentialFormulaObject = formulas.FirstOrDefault();
    return potentialFormulaObject != null;
  }

  public static bool HasFormulaWithName(UnitOfWork unitOfWork, bool inTransaction, string name)
  {
    return TryGetFormulaByName(unitOfWork, inTransaction, name, out var _);
  }

  /// <summary>
  /// Refreshes the list only if the cache was already loaded, to avoid forcing a database load just
  /// to refresh it.
  /// </summary>
  public override void OnRelevantChange() {
    if (formulas.HasValue()) Formulas().Refresh();
    RaiseChanged(this, EventArgs.Empty);
  }
}
