/*
 * Lazily loads the column objects that belong to one CSV template and hands them out as a
 * repository, an object set, or nested and child collections. The constructor only stores a loader
 * delegate, so the first call to GetColumns runs the query. Every accessor goes through
 * GetColumns, so whichever is called first triggers the load. The loader filters columns by the
 * template's Oid and registers a factory, so any column the repository creates is tied back to
 * that template. OnRelevantChange refreshes the loaded list and notifies listeners.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using CsvDataColumnObject = PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject;
using CsvDataTemplateObject = PortfolioManager.DatabaseModel.ImportTransaction.CsvDataTemplateObject;

public sealed partial class CsvDataColumnCollection : DataSourceBase
{
    /// <summary>
    /// Stays empty until GetColumns first reads Value, and OnRelevantChange checks HasValue so that
    /// it does not force that read.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<CsvDataColumnObject>> columns;

    public CsvDataColumnCollection(IUnitOfWorkProvider provider, bool subscribeToMessages, CsvDataTemplateObject csvDataTemplateObject) : base(provider, subscribeToMessages)
    {
        columns = CreateColumnsLoader(provider, csvDataTemplateObject);
    }

    /// <summary>
    /// The repository mapping uses this factory, so a new column gets its CsvDataTemplateObject set
    /// to the template as fetched through the same unit of work by GetModelObject, not to the
    /// caller's instance.
    /// </summary>
    private static ModelObjectFactory<CsvDataColumnObject> CreateColumnFactory(CsvDataTemplateObject csvDataTemplateObject) => new ModelObjectFactory<CsvDataColumnObject>((unitOfWork, arguments) => new CsvDataColumnObject(unitOfWork)
    {
        CsvDataTemplateObject = GetModelObject(unitOfWork, csvDataTemplateObject),
    });

    /// <summary>
    /// The loader captures the template and provider, and only a delegate to LoadColumns is stored,
    /// so constructing the collection runs no query.
    /// </summary>
    private DeferredValue<IObjectRepository<CsvDataColumnObject>> CreateColumnsLoader(IUnitOfWorkProvider provider, CsvDataTemplateObject csvDataTemplateObject)
    {
        var loader = new CsvDataColumnLoader();
        loader.Template = csvDataTemplateObject;
        loader.Session = provider;
        return new DeferredValue<IObjectRepository<CsvDataColumnObject>>(new Func<IObjectRepository<CsvDataColumnObject>>(loader.LoadColumns));
    }

    public IObjectRepository<CsvDataColumnObject> GetColumns() => columns.Value;

    /// <summary>
    /// Like the two collection accessors below, this calls GetColumns, so whichever accessor runs
    /// first performs the load.
    /// </summary>
    public IModelHolder<CsvDataColumnObject> GetColumnObjectSet() => GetUnitOfWorkProvider().GetObjectSet<CsvDataColumnObject>(GetColumns());

    public IModelCollection<CsvDataColumnObject, CsvDataColumnObject> GetNestedColumnCollection(CsvDataColumnObject column) => GetUnitOfWorkProvider().GetNestedCollection<CsvDataColumnObject, CsvDataColumnObject>(GetColumns(), column);

    public IObjectCollection<CsvDataColumnObject, CsvDataColumnObject> GetChildColumnCollection(CsvDataColumnObject column) => GetUnitOfWorkProvider().GetChildCollection<CsvDataColumnObject, CsvDataColumnObject>(GetColumns(), column);

    /// <summary>
    /// Only refreshes the list if the columns were already loaded, so a change notice never forces a
    /// load.
    /// </summary>
    public override void OnRelevantChange()
    {
        if (columns.HasValue())
        {
            GetColumns().Refresh();
        }
        // Listeners are notified whether or not a refresh happened, so they hear of changes even
        // before the columns are loaded.
        RaiseChanged(this, EventArgs.Empty);
    }

    private sealed partial class CsvDataColumnLoader
    {
        public CsvDataTemplateObject Template;

        public IUnitOfWorkProvider Session;

        /// <summary>
        /// Matches only columns whose template Oid equals this loader's Template Oid.
        /// </summary>
        private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
            new BinaryOperator("CsvDataTemplateObject.Oid", Template.Oid);

        internal IObjectRepository<CsvDataColumnObject> LoadColumns()
        {
            Func<UnitOfWork, CriteriaOperator> criteria = new Func<UnitOfWork, CriteriaOperator>(CreateCriteria);
            IObjectRepository<CsvDataColumnObject> dataSet = Session.GetObjectsByCriteria<CsvDataColumnObject>(criteria);
            // The factory mapping is added to the result set, so objects of this type created
            // through the repository use the template-linking factory.
            dataSet.AddMapping(typeof(CsvDataColumnObject), CreateColumnFactory(Template));
            return dataSet;
        }
    }

    private sealed class CsvImportState
    {
        public UnitOfWork Session;

        public CsvDataColumnLoader Context;
    }
}
