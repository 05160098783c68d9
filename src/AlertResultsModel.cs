/*
 * Keeps a per-user list of alert results that loads from the database on first request and
 * refreshes on reload messages. The constructor only prepares a deferred loader; nothing is
 * queried until GetAlertResults first reads it. The loader selects rows whose user Oid matches the
 * given user and maps AlertResultObject to a factory, so new results created through the
 * repository are tied to that user. It also binds the repository to the owner for AlertResults
 * reloads.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class AlertResultsModel : DataSourceBase
{
    /// <summary>
    /// Created once in the constructor; HasValue tells whether the query has already run.
    /// </summary>
    readonly DeferredValue<IObjectRepository<AlertResultObject>> _lazyAlertResults;

    public AlertResultsModel(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject user) 
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        _lazyAlertResults = CreateLazyAlertResult(unitOfWorkProvider, user);

        // The model listens for AlertResults reload requests; OnRelevantChange then refreshes the
        // list, but only once it is loaded.
        RegisterWeakListener(Views.ReloadRequestType.ReloadAlertResults);
    }

    /// <summary>
    /// Builds the factory that the repository uses for new items: exactly one AlertObject argument
    /// is expected, and the user is fetched into the caller's unit of work.
    /// </summary>
    static ModelObjectFactory<AlertResultObject> CreatePersistentUserAlert(UserObject user) => 
        new ModelObjectFactory<AlertResultObject>((uow, inputArgs)=>
    {
        // Any other argument list is rejected with ArgumentException before an object is created.
        if (!StaWindowHelper.ArgumentsMatch(false, inputArgs, new Type[] { typeof(AlertObject) }))
            throw new ArgumentException(StringResolver.GetString(-997518679));

        return new AlertResultObject(uow)
        {
            UserObject = GetModelObject<UserObject>(uow, user),
            AlertObject = (AlertObject)inputArgs[0]
        };
    });

    DeferredValue<IObjectRepository<AlertResultObject>> CreateLazyAlertResult(IUnitOfWorkProvider unitOfWorkProvider, UserObject user)
    {
        // The context captures the user, the provider and this model, so the deferred call has all
        // it needs when it finally runs.
        var loadContext = new ResultLoadContext
        {
            owner = this,
            user = user,
            session = unitOfWorkProvider
        };
        return new DeferredValue<IObjectRepository<AlertResultObject>>(loadContext.LoadAlertResults);
    }

    public IObjectRepository<AlertResultObject> GetAlertResults()
    {
        return _lazyAlertResults.Value;
    }

    /// <summary>
    /// Loads the results first if they are not loaded yet, because GetAlertResults reads the
    /// deferred value.
    /// </summary>
    public IObjectCollection<AlertResultObject, AlertResultObject> GetChildAlertResultCollection(AlertResultObject alertResult) => 
        GetUnitOfWorkProvider().GetChildCollection<AlertResultObject, AlertResultObject>(GetAlertResults(), alertResult);

    /// <summary>
    /// The list is refreshed only if the results were already loaded, so a change never forces a
    /// load.
    /// </summary>
    public override void OnRelevantChange()
    {
        if(_lazyAlertResults.HasValue())
            _lazyAlertResults.Value.Refresh();

        // Listeners are notified even when nothing was loaded or refreshed.
        RaiseChanged(this, System.EventArgs.Empty);
    }

    private sealed partial class ResultLoadContext
    {
        public UserObject user;
        public IUnitOfWorkProvider session;
        public AlertResultsModel owner;

        /// <summary>
        /// The unit of work argument is not used; the filter depends only on the captured user's
        /// Oid.
        /// </summary>
        private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
            new BinaryOperator("UserObject.Oid", user.Oid);

        internal IObjectRepository<AlertResultObject> LoadAlertResults()
        {
            Func<UnitOfWork, CriteriaOperator> criteria = CreateCriteria;
            var alertResults = session.GetObjectsByCriteria<AlertResultObject>(criteria);
            alertResults.AddMapping(typeof(AlertResultObject), CreatePersistentUserAlert(user));
            // Registration happens inside the loader, so it is done only once the list exists.
            owner.BindRefresh<AlertResultObject>(alertResults, new[] { Views.ReloadRequestType.ReloadAlertResults });
            return alertResults;
        }
    }
}
