using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

using Views;

/// <summary>
/// Data source for the <see cref="MarketTradingHoursTemplateObject"/> objects.
/// </summary>
public sealed class TemplateMarketHoursController : DataSourceBase
{
    /// <summary>
    /// The internal storage of <see cref="GetTemplates"/>.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<MarketTradingHoursTemplateObject>> _marketTradingHoursTemplates;

    /// <summary>
    /// Initializes a new instance of the <see cref="TemplateMarketHoursController"/> class.
    /// </summary>
    /// <param name="unitOfWorkProvider"><see cref="IUnitOfWorkProvider"/> that holds all objects for this application.</param>
    /// <param name="subscribeToMessages">Whether this data source subscribes to its reload message on the message bus.</param>
    public TemplateMarketHoursController(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        // Lazy loaded
        this._marketTradingHoursTemplates = CreateLazyMarketTradingHoursTemplates(unitOfWorkProvider);

        // Listening for the same reload command that the repository binds to means
        // OnRelevantChange runs on reload even before the templates were ever loaded.
        this.RegisterWeakListener(Views.ReloadRequestType.ReloadMarketTradingHoursTemplates);
    }

    /// <summary>
    /// The repository is built only on the first read of the deferred value, so no query runs for
    /// screens that never ask for templates.
    /// </summary>
    private DeferredValue<IObjectRepository<MarketTradingHoursTemplateObject>> CreateLazyMarketTradingHoursTemplates(IUnitOfWorkProvider unitOfWorkProvider)
    {
        // Everything in this factory runs once, on first access; the mapping and the refresh
        // binding are set up then, not in the constructor.
        return new DeferredValue<IObjectRepository<MarketTradingHoursTemplateObject>>(() =>
            {
                // Create the XPO collection
                var xpoCollection = unitOfWorkProvider.GetObjects<MarketTradingHoursTemplateObject>();

                // Register how new objects are created
                xpoCollection.AddMapping(typeof(MarketTradingHoursTemplateObject), new ModelObjectFactory<MarketTradingHoursTemplateObject>((unitOfWork, arguments) => new MarketTradingHoursTemplateObject(unitOfWork)));

                // Link to command
                this.BindRefresh(xpoCollection, new[] { Views.ReloadRequestType.ReloadMarketTradingHoursTemplates });

                // The collection is returned only after the factory mapping and refresh binding
                // are in place, so the first caller sees a fully wired repository.
                return xpoCollection;
            });
    }

    /// <summary>
    /// Gets the collection of <see cref="MarketTradingHoursTemplateObject"/>.
    /// </summary>
    /// <returns>The collection of templates.</returns>
    public IObjectRepository<MarketTradingHoursTemplateObject> GetTemplates()
    {
        // Reading Value here forces the lazy load, so any caller of GetTemplates triggers the
        // first database query.
        return this._marketTradingHoursTemplates.Value;
    }

    /// <summary>
    /// Creates the object set of the templates.
    /// </summary>
    /// <returns>The object set.</returns>
    public IModelHolder<MarketTradingHoursTemplateObject> GetTemplateObjectSet()
    {
        // The object set is built over the shared template repository, so it sees the same loaded
        // objects as other callers of GetTemplates.
        return this.GetUnitOfWorkProvider().GetObjectSet<MarketTradingHoursTemplateObject>(this.GetTemplates());
    }

    /// <summary>
    /// Gets the child collection of the templates for a <see cref="MarketTradingHoursTemplateObject"/>.
    /// </summary>
    /// <param name="marketTradingHoursTemplateObject">The template.</param>
    /// <returns>The child collection.</returns>
    public IObjectCollection<MarketTradingHoursTemplateObject, MarketTradingHoursTemplateObject> GetChildTemplateCollection(MarketTradingHoursTemplateObject marketTradingHoursTemplateObject)
    {
        return this.GetUnitOfWorkProvider().GetChildCollection<MarketTradingHoursTemplateObject, MarketTradingHoursTemplateObject>(this.GetTemplates(), marketTradingHoursTemplateObject);
    }

    /// <summary>
    /// Gets the model collection of the templates for a <see cref="MarketTradingHoursTemplateObject"/>.
    /// </summary>
    /// <param name="marketTradingHoursTemplateObject">The template.</param>
    /// <returns>The model collection.</returns>
    public IModelCollection<MarketTradingHoursTemplateObject, MarketTradingHoursTemplateObject> GetNestedTemplateCollection(MarketTradingHoursTemplateObject marketTradingHoursTemplateObject)
    {
        return this.GetUnitOfWorkProvider().GetNestedCollection<MarketTradingHoursTemplateObject, MarketTradingHoursTemplateObject>(this.GetTemplates(), marketTradingHoursTemplateObject);
    }

    /// <summary>
    /// Creates a <see cref="ChangeLogWriter{T}" /> for a <see cref="MarketTradingHoursTemplateObject" />.
    /// </summary>
    /// <param name="userObject">The current <see cref="UserObject"/>.</param>
    /// <param name="objectEvents">The events of the object.</param>
    /// <returns>The writer.</returns>
    public static ChangeLogWriter<MarketTradingHoursTemplateObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<MarketTradingHoursTemplateObject> objectEvents)
    {
        // The flag passed as true and the resolved caption are fixed for every template writer
        // this method creates.
        return new ChangeLogWriter<MarketTradingHoursTemplateObject>(userObject, true, StringResolver.GetString(-997518071), objectEvents);
    }

    /// <summary>
    /// Creates a <see cref="ChangeLogWriter{T}" /> for a <see cref="MarketTradingHoursTemplateObject" /> and its periods.
    /// </summary>
    /// <param name="userObject">The current <see cref="UserObject"/>.</param>
    /// <param name="objectEvents">The events of the object.</param>
    /// <param name="marketTradingHoursTemplateObject">The template that holds the periods.</param>
    /// <param name="marketTradingHoursPeriodObjects">The child elements.</param>
    /// <returns>The writer.</returns>
    public static ChangeLogWriter<MarketTradingHoursTemplateObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<MarketTradingHoursTemplateObject> objectEvents, MarketTradingHoursTemplateObject marketTradingHoursTemplateObject, IObjectRepository<MarketTradingHoursPeriodObject> marketTradingHoursPeriodObjects)
    {
        // The period association is added on top of the plain template writer, so both writers
        // share the same base settings.
        var writer = CreateChangeLogWriter(userObject, objectEvents);

        // The association links the template to its periods, so changes to the periods are
        // recorded together with the template.
        writer.AddAssociation<MarketTradingHoursPeriodObject>(marketTradingHoursTemplateObject, StringResolver.GetString(-997517843), StringResolver.GetString(-997517875), marketTradingHoursPeriodObjects);

        return writer;
    }

    /// <summary>
    /// Get all <see cref="MarketTradingHoursTemplateObject" /> objects with a same name.
    /// </summary>
    /// <param name="session">The unit of work containing the object.</param>
    /// <param name="inTransaction">Whether the objects created in the session and not yet committed are included.</param>
    /// <param name="name">The name of the <see cref="MarketTradingHoursTemplateObject" /> to get.</param>
    /// <returns>Enumerable of all <see cref="MarketTradingHoursTemplateObject" /> that have a name.</returns>
    public static IEnumerable<MarketTradingHoursTemplateObject> QueryTemplatesByName(UnitOfWork session, bool inTransaction, string name)
    {
        // Name matching is exact equality, and the results are sorted by CreatedAt so that the
        // oldest template with that name comes first.
        var marketTradingHoursObjectsWithName = new XPQuery<MarketTradingHoursTemplateObject>(session, inTransaction).Where(m => m.Name == name).OrderBy(m => m.CreatedAt);
        return marketTradingHoursObjectsWithName;
    }

    /// <summary>
    /// Tries to get the first occurence of the <see cref="MarketTradingHoursTemplateObject" /> with a name.
    /// </summary>
    /// <param name="session">The unit of work containing the object.</param>
    /// <param name="inTransaction">Whether the objects created in the session and not yet committed are included.</param>
    /// <param name="name">The name of the <see cref="MarketTradingHoursTemplateObject" /> to get.</param>
    /// <param name="tradingHoursTemplateObject">Output parameter, null if no <see cref="MarketTradingHoursTemplateObject" /> is found, otherwise the first occurence.</param>
    /// <returns>True if an occurence is found, false otherwise.</returns>
    public static bool TryFindTemplateByName(UnitOfWork session, bool inTransaction, string name, out MarketTradingHoursTemplateObject tradingHoursTemplateObject)
    {
        // Duplicate names are allowed in the data; this method only picks one of them.
        IEnumerable<MarketTradingHoursTemplateObject> marketTradingHoursObjectsWithName = QueryTemplatesByName(session, inTransaction, name);
        // Because of the CreatedAt ordering, FirstOrDefault returns the earliest created match,
        // and it returns null when no template has that name.
        tradingHoursTemplateObject = marketTradingHoursObjectsWithName.FirstOrDefault();
        return tradingHoursTemplateObject != null;
    }

    /// <inheritdoc />
    public override void OnRelevantChange()
    {
        // The check prevents a reload notification from forcing the lazy load just to refresh a
        // collection that was never read.
        if (this._marketTradingHoursTemplates.HasValue())
        {
            this.GetTemplates().Refresh();
        }

        // Listeners are notified even when the templates were never loaded.
        this.RaiseChanged(this, EventArgs.Empty);
    }
}
