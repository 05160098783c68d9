/*
 * Gives access to the column objects of one custom grid, loaded lazily on the first GetColumns
 * call. The constructor only wraps a ColumnLoader in a DeferredValue. The loader later queries the
 * columns whose grid Oid matches, registers a factory for new columns and sorts the repository
 * ascending. Every public method reads through GetColumns, so any of them triggers the load.
 * OnRelevantChange refreshes the repository only when it has already been loaded, and then raises
 * the change event.
 */
using PortfolioManager.DatabaseModel;

using System;
using System.ComponentModel;

public sealed partial class CustomGridColumnsModel : DataSourceBase
{
    /// <summary>
    /// Holds the column repository until it is first read; OnRelevantChange checks HasValue on it
    /// to tell whether loading has happened.
    /// </summary>
    readonly DeferredValue<IObjectRepository<PortfolioManager.DatabaseModel.CustomGridColumnObject>> columns;

    public CustomGridColumnsModel(IUnitOfWorkProvider session, bool subscribeToMessages, PortfolioManager.DatabaseModel.CustomGridObject customGridObject)
        : base(session, subscribeToMessages)
    {
        this.columns = this.CreateLazyColumns(this.GetUnitOfWorkProvider(), customGridObject);
    }

    /// <summary>
    /// Builds the factory the repository uses to create new columns. Each new column points at the
    /// grid's object as fetched in the creating session and gets the next order value from the
    /// container, so it lands after the existing columns.
    /// </summary>
    private static ObjectFactory<PortfolioManager.DatabaseModel.CustomGridColumnObject> CreateColumnFactory(PortfolioManager.DatabaseModel.CustomGridObject customGridObject)
    {
        return new ObjectFactory<PortfolioManager.DatabaseModel.CustomGridColumnObject>((session, container, objects) =>
            new PortfolioManager.DatabaseModel.CustomGridColumnObject(session)
            {
                CustomGridObject = DataSourceBase.GetModelObject<PortfolioManager.DatabaseModel.CustomGridObject>(session, customGridObject),
                Order = OrderingHelper.GetNextOrder<PortfolioManager.DatabaseModel.CustomGridColumnObject>(container)
            });
    }

    /// <summary>
    /// Copies the grid and the provider into a ColumnLoader so the query runs only when the
    /// DeferredValue is first read, not during construction.
    /// </summary>
    DeferredValue<IObjectRepository<PortfolioManager.DatabaseModel.CustomGridColumnObject>> CreateLazyColumns(IUnitOfWorkProvider session, PortfolioManager.DatabaseModel.CustomGridObject customGridObject)
    {
        ColumnLoader loader = new ColumnLoader();
        loader.customGridObject = customGridObject;
        loader.context = session;
        return new DeferredValue<IObjectRepository<PortfolioManager.DatabaseModel.CustomGridColumnObject>>(loader.LoadColumns);
    }

    #region Public methods
    public IObjectRepository<PortfolioManager.DatabaseModel.CustomGridColumnObject> GetColumns()
    {
        return this.columns.Value;
    }

    public IModelHolder<PortfolioManager.DatabaseModel.CustomGridColumnObject> GetColumnObjectSet()
    {
        // Wraps the loaded repository in an object set from the same unit-of-work provider.
        return this.GetUnitOfWorkProvider().GetObjectSet<PortfolioManager.DatabaseModel.CustomGridColumnObject>(this.GetColumns());
    }

    public IModelCollection<PortfolioManager.DatabaseModel.CustomGridColumnObject, PortfolioManager.DatabaseModel.CustomGridColumnObject> GetNestedColumnCollection(PortfolioManager.DatabaseModel.CustomGridColumnObject customGridColumnObject)
    {
        // Uses the same repository-based wrapping as GetColumnObjectSet, scoped to the given
        // column.
        return this.GetUnitOfWorkProvider().GetNestedCollection<PortfolioManager.DatabaseModel.CustomGridColumnObject,
            PortfolioManager.DatabaseModel.CustomGridColumnObject>(this.GetColumns(), customGridColumnObject);
    }

    public IObjectCollection<PortfolioManager.DatabaseModel.CustomGridColumnObject, PortfolioManager.DatabaseModel.CustomGridColumnObject> GetChildColumnCollection(PortfolioManager.DatabaseModel.CustomGridColumnObject customGridColumnObject)
    {
        return this.GetUnitOfWorkProvider().GetChildCollection<PortfolioManager.DatabaseModel.CustomGridColumnObject,
            PortfolioManager.DatabaseModel.CustomGridColumnObject>(this.GetColumns(), customGridColumnObject);
    }

    public void MoveUp(PortfolioManager.DatabaseModel.CustomGridColumnObject customGridColumnObject)
    {
        // Reorders within the loaded repository; calling this before any other accessor loads the
        // columns first.
        OrderingHelper.MoveUp<PortfolioManager.DatabaseModel.CustomGridColumnObject>(this.GetColumns(), customGridColumnObject);
    }

    public void MoveDown(PortfolioManager.DatabaseModel.CustomGridColumnObject customGridColumnObject)
    {
        OrderingHelper.MoveDown<PortfolioManager.DatabaseModel.CustomGridColumnObject>(this.GetColumns(), customGridColumnObject);
    }
    #endregion

    public override void OnRelevantChange()
    {
        // Skips the refresh when nothing has been loaded, so a change notice never forces the
        // query; the next GetColumns call loads fresh data anyway.
        if (columns.HasValue())
        {
            this.GetColumns().Refresh();
        }
        // Raised whether or not a refresh happened.
        this.RaiseChanged(this, EventArgs.Empty);
    }

    private sealed partial class ColumnLoader
    {
        /// <summary>
        /// Set by CreateLazyColumns before LoadColumns runs; the loader reads both only at that
        /// time.
        /// </summary>
        public PortfolioManager.DatabaseModel.CustomGridObject customGridObject;
        public IUnitOfWorkProvider context;

        /// <summary>
        /// Ignores the unit of work and matches the columns whose CustomGridObject.Oid equals the
        /// captured grid's Oid.
        /// </summary>
        private DevExpress.Data.Filtering.CriteriaOperator CreateCriteria(DevExpress.Xpo.UnitOfWork unitOfWork) =>
            new DevExpress.Data.Filtering.BinaryOperator("CustomGridObject.Oid", customGridObject.Oid);

        internal IObjectRepository<PortfolioManager.DatabaseModel.CustomGridColumnObject> LoadColumns()
        {
            Func<DevExpress.Xpo.UnitOfWork, DevExpress.Data.Filtering.CriteriaOperator> criteria = this.CreateCriteria;
            var customGridColumnObjects = this.context.GetObjectsByCriteria<PortfolioManager.DatabaseModel.CustomGridColumnObject>(criteria);
            // Registered on the repository so that objects created through it get the grid link
            // and the order set by CreateColumnFactory.
            customGridColumnObjects.AddMapping(typeof(PortfolioManager.DatabaseModel.CustomGridColumnObject), CustomGridColumnsModel.CreateColumnFactory(this.customGridObject));
            // Sorts ascending by the property name that StringResolver returns for this key.
            customGridColumnObjects.ApplySort(StringResolver.GetString(-997517824),
                ListSortDirection.Ascending);
            return customGridColumnObjects;
        }
    }
}
