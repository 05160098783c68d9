/*
 * Serves the alerts that belong to one user. A deferred repository holds the alerts whose
 * UserObject.Oid matches that user; its factory adds a mapping that stamps the user onto new
 * alerts and binds refresh to ReloadAlerts requests. A second deferred view filters that
 * repository's collection down to alerts whose Active flag is set. The set, child and nested
 * collection helpers all go through GetAlertCollection. OnRelevantChange refreshes the repository
 * and notifies listeners. The static query helpers work only on the unit of work they are given
 * and use no instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class AlertSource : DataSourceBase
{
    /// <summary>
    /// Deferred repository of this user's alerts; its factory is built in CreateAlertRepository.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<AlertObject>> _alertObjectsRepository;
    /// <summary>
    /// Deferred view over the repository's collection that keeps only alerts with Active set.
    /// </summary>
    private readonly DeferredValue<FilteredView<AlertObject>> _activeAlertObjectsRepository;

    /// <summary>
    /// The user both restricts which alerts are loaded and becomes the owner of alerts created
    /// through the repository.
    /// </summary>
    public AlertSource(IUnitOfWorkProvider unitOfWorkFactory, Boolean subscribeToMessages, UserObject user)
        : base(unitOfWorkFactory, subscribeToMessages) {
        _alertObjectsRepository = CreateAlertRepository(unitOfWorkFactory, user);
        // GetAlertCollection reads _alertObjectsRepository.Value, so the alert repository must be
        // assigned before this line runs.
        _activeAlertObjectsRepository = CreateActiveAlertRepository(GetAlertCollection());
        RegisterWeakListener(Views.ReloadRequestType.ReloadAlerts);
    }

    /// <summary>
    /// New alerts get their UserObject from GetModelObject on the same unit of work the alert is
    /// created in, not the caller's instance directly.
    /// </summary>
    private static ModelObjectFactory<AlertObject> CreateAlertFactory(UserObject user) => new ModelObjectFactory<AlertObject>(
        (unitOfWork, args) => new AlertObject(unitOfWork) { UserObject = GetModelObject<UserObject>(unitOfWork, user) } );

    /// <summary>
    /// Keeps only alerts whose owner's Oid equals the given user's Oid.
    /// </summary>
    private static CriteriaOperator CreateCriteriaBySecurity(UnitOfWork unitOfWork, UserObject user) =>
        new BinaryOperator("UserObject.Oid", user.Oid);

    /// <summary>
    /// The lambda runs when the deferred value is first needed. It queries by the security
    /// criterion, maps AlertObject to the user-stamping factory, and binds refresh to ReloadAlerts
    /// before returning the repository.
    /// </summary>
    private DeferredValue<IObjectRepository<AlertObject>> CreateAlertRepository(IUnitOfWorkProvider unitOfWorkFactory, UserObject user) {
        DeferredValue<IObjectRepository<AlertObject>> repository = new DeferredValue<IObjectRepository<AlertObject>>(
            () => {
                IObjectRepository<AlertObject> alertObjectsRepository = unitOfWorkFactory.GetObjectsByCriteria<AlertObject>(
                    unitOfWork => CreateCriteriaBySecurity(unitOfWork, user));
                alertObjectsRepository.AddMapping(typeof(AlertObject), CreateAlertFactory(user));
                BindRefresh<AlertObject>(alertObjectsRepository, new[] { Views.ReloadRequestType.ReloadAlerts });
                return alertObjectsRepository;
            });
        return repository;
    }

    /// <summary>
    /// Static, so the filter captures only the repository passed in and reads its
    /// DatabaseModelObjectCollection when the deferred value is built.
    /// </summary>
    private static DeferredValue<FilteredView<AlertObject>> CreateActiveAlertRepository(IObjectRepository<AlertObject> alertsRepository) {
        DeferredValue<FilteredView<AlertObject>> repository = new DeferredValue<FilteredView<AlertObject>>(
            () => new FilteredView<AlertObject>(alert => alert.Active, alertsRepository.DatabaseModelObjectCollection));
        return repository;
    }

    public IObjectRepository<AlertObject> GetAlertCollection() => _alertObjectsRepository.Value;

    /// <summary>
    /// Each read asks the view for its filtered list of alerts whose Active flag is true.
    /// </summary>
    public SortableBindingList<AlertObject> ActiveAlertObjects => _activeAlertObjectsRepository.Value.GetFiltered();

    public IModelHolder<AlertObject> GetAlertObjectSet() => GetUnitOfWorkProvider().GetObjectSet<AlertObject>(GetAlertCollection());

    /// <summary>
    /// Child and nested collections both take the user's repository as the source and the given
    /// alert as parent.
    /// </summary>
    public IObjectCollection<AlertObject, AlertObject> GetChildAlertCollection(AlertObject alertObject) =>
        GetUnitOfWorkProvider().GetChildCollection<AlertObject, AlertObject>(GetAlertCollection(), alertObject);

    public IModelCollection<AlertObject, AlertObject> GetNestedAlertCollection(AlertObject alertObject) =>
        GetUnitOfWorkProvider().GetNestedCollection<AlertObject, AlertObject>(GetAlertCollection(), alertObject);

    /// <summary>
    /// The change-log writer is built for the given user with a false flag and a resolved resource
    /// string as its third argument.
    /// </summary>
    public static ChangeLogWriter<AlertObject> CreateChangeLogWriter(UserObject user, IObjectEvents<AlertObject> events) =>
        new ChangeLogWriter<AlertObject>(user, false, StringResolver.GetString(-997518659), events);

    /// <summary>
    /// Only sets the flag; nothing is saved or refreshed here.
    /// </summary>
    public void Activate(AlertObject alertObject) {
        alertObject.Active = true;
    }

    public void Deactivate(AlertObject alertObject) {
        alertObject.Active = false;
    }

    /// <summary>
    /// Returns the earliest-created match, because QueryUserAlerts orders by CreatedAt. With two
    /// same-named alerts, the one created first wins. When nothing matches, alertObject is null and
    /// the result is false.
    /// </summary>
    public static Boolean TryGetUserAlert(UnitOfWork unitOfWork, Boolean inTransaction, ModelKey<UserObject> user, String name, out AlertObject alertObject) {
        IEnumerable<AlertObject> alerts = QueryUserAlerts(unitOfWork, inTransaction, user, name);
        alertObject = alerts.FirstOrDefault();
        return alertObject != null;
    }

    /// <summary>
    /// The result is the same as TryGetUserAlert's return value; the found alert is discarded.
    /// </summary>
    public static Boolean HasUserAlert(UnitOfWork unitOfWork, Boolean inTransaction, ModelKey<UserObject> user, String name) {
        TryGetUserAlert(unitOfWork, inTransaction, user, name, out AlertObject alertObject);
        return alertObject != null;
    }

    public override void OnRelevantChange() {
        // Skips building the repository just to refresh a list that was never loaded; listeners
        // are raised either way.
        if (_alertObjectsRepository.HasValue())
            _alertObjectsRepository.Value.Refresh();
        RaiseChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// With inTransaction true, XPO's XPQuery also evaluates changes not yet committed in the unit
    /// of work. The query is deferred: it only runs when enumerated, for example by FirstOrDefault
    /// in TryGetUserAlert.
    /// </summary>
    public static IEnumerable<AlertObject> QueryUserAlerts(UnitOfWork unitOfWork, Boolean inTransaction, ModelKey<UserObject> user, String name) {
        XPQuery<AlertObject> alerts = new XPQuery<AlertObject>(unitOfWork, inTransaction);
        return alerts.Where(
                source => source.UserObject.Oid == user.Oid && source.Name == name)
            .OrderBy(source => source.CreatedAt);
    }
}
