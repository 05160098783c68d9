/*
 * Supplies CSV data templates through a repository that is built on first use, plus static lookups
 * of templates by name within a unit of work. The constructor only wraps the repository setup in a
 * deferred value and listens for template reload requests. The first read through GetTemplates
 * creates the repository, attaches an object factory and binds it to refresh on that same reload
 * type. The set and collection methods all go through GetTemplates, so any of them can trigger
 * that build. The static lookups use no instance state.
 */
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.DatabaseModel;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using Views;

public sealed class CsvDataTemplateProvider : DataSourceBase
{
    /// <summary>
    /// Built the first time its Value is read; HasValue reports whether that has happened yet.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<CsvDataTemplateObject>> _allCsvDataTemplates;

    #region Constructors

    public CsvDataTemplateProvider(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        _allCsvDataTemplates = CreateAllCsvDataTemplatesLookup();

        RegisterWeakListener(ReloadRequestType.ReloadCsvDataTemplates);
    }

    private DeferredValue<IObjectRepository<CsvDataTemplateObject>> CreateAllCsvDataTemplatesLookup()
    {
        return new DeferredValue<IObjectRepository<CsvDataTemplateObject>>(() =>

        {
            var repository = GetUnitOfWorkProvider().GetObjects<CsvDataTemplateObject>();

            // New template objects are created in the unit of work the repository passes in; the
            // factory ignores its second argument.
            repository.AddMapping
            (
                typeof(CsvDataTemplateObject),
                new ModelObjectFactory<CsvDataTemplateObject>((uow, args) => new CsvDataTemplateObject(uow))
            );

            BindRefresh<CsvDataTemplateObject>(repository, new[] { ReloadRequestType.ReloadCsvDataTemplates });

            return repository;
        });
    }

    #endregion


    #region Public Methods

    public IObjectRepository<CsvDataTemplateObject> GetTemplates()
    {
        return _allCsvDataTemplates.Value;
    }

    public IModelHolder<CsvDataTemplateObject> GetTemplateObjectSet()
    {
        // Calling this before GetTemplates still works, because GetTemplates builds the repository
        // if needed.
        return GetUnitOfWorkProvider().GetObjectSet<CsvDataTemplateObject>(GetTemplates());
    }

    public IObjectCollection<CsvDataTemplateObject, CsvDataTemplateObject> GetChildTemplateCollection(CsvDataTemplateObject template)
    {
        return GetUnitOfWorkProvider().GetChildCollection<CsvDataTemplateObject, CsvDataTemplateObject>(GetTemplates(), template);
    }

    public IModelCollection<CsvDataTemplateObject, CsvDataTemplateObject> GetNestedTemplateCollection(CsvDataTemplateObject template)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<CsvDataTemplateObject, CsvDataTemplateObject>(GetTemplates(), template);
    }

    public static ChangeLogWriter<CsvDataTemplateObject> CreateChangeLogWriter(UserObject loggedInUser, IObjectEvents<CsvDataTemplateObject> events)
    {
        // Both overloads share the same resolved change-log text, so entries from either writer
        // carry the same label.
        return new ChangeLogWriter<CsvDataTemplateObject>(loggedInUser, true, StringResolver.GetString(-997517720), events);
    }

    public static ChangeLogWriter<CsvDataTemplateObject> CreateChangeLogWriter(UserObject loggedInUser, IObjectEvents<CsvDataTemplateObject> events, CsvDataTemplateObject template, IObjectRepository<CsvDataColumnObject> columns)
    {
        var writer = CreateChangeLogWriter(loggedInUser, events);
        // The columns repository is attached as an association, so changes to a template's columns
        // are logged through this writer too.
        writer.AddAssociation<CsvDataColumnObject>(template, StringResolver.GetString(-997517730), StringResolver.GetString(-997517720), columns);
        return writer;
    }

    public static IEnumerable<CsvDataTemplateObject> QueryTemplatesByName(UnitOfWork uow, bool inTransaction, string name)
    {
        // Create the XPQuery
        var csvTemplates = new XPQuery<CsvDataTemplateObject>(uow, inTransaction);

        // return templates that match given name, could be 0, 1 or more
        return from csvTemplate in csvTemplates
            where csvTemplate.Name == name
            orderby csvTemplate.CreatedAt ascending
            select csvTemplate;
    }

    public static bool TryFindTemplate(UnitOfWork uow, bool inTransaction, string name, out CsvDataTemplateObject csvTemplate)
    {
        // The query is deferred and runs at FirstOrDefault below. Because results are ordered by
        // CreatedAt ascending, the oldest template wins when several share a name. With no match,
        // csvTemplate is null and the method returns false.
        var allTemplates = QueryTemplatesByName(uow, inTransaction, name);

        csvTemplate = allTemplates.FirstOrDefault();
        if (csvTemplate != null)
        {
            return true;
        }

        return false;
    }

    public static bool ExistsTemplate(UnitOfWork uow, bool inTransaction, string name)
    {
        CsvDataTemplateObject csvTemplate;
        // Only the success flag matters here, so the found object is discarded.
        return TryFindTemplate(uow, inTransaction, name, out csvTemplate);
    }

    #endregion

    /// <summary>
    /// Refreshes the list only if the repository has already been built, so a reload before first
    /// use does not force it to load.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (_allCsvDataTemplates.HasValue())
            GetTemplates().Refresh();

        // Raise data modified event since we changed something
        RaiseChanged(this, EventArgs.Empty);
    }
}
