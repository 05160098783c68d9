/*
 * Exposes the output-field formula objects of one instrument formula as a repository sorted by
 * Order, built lazily on first access and shared by the getters, the collection views and the move
 * helpers. The query filters on the instrument formula's Oid, and objects created through the
 * repository are linked to that formula and given the next order value. OnRelevantChange refreshes
 * the repository only if it has already been built, then raises the change notification either
 * way.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class InstrumentOutputFieldList : DataSourceBase {
    /// <summary>
    /// Every accessor reaches the repository through GetOutputFields, so the object set, nested and
    /// child collections and reordering all work on this one deferred instance.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<OutputFieldFormulaObject>> outputFields;

    public InstrumentOutputFieldList(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, InstrumentFormulaObject o) :
        base(unitOfWorkProvider, subscribeToMessages) {
        outputFields = CreateList(GetUnitOfWorkProvider(), o);
    }

    static ObjectFactory<OutputFieldFormulaObject> NewInstance(InstrumentFormulaObject instrumentFormulaObject) {
        // Factory registered on the repository: each new object is linked to the formula as loaded
        // in the creating unit of work, and its Order comes from the objects already in the
        // collection.
        return (unitOfWork, StubCollection, identities) => new OutputFieldFormulaObject(unitOfWork) {
            InstrumentFormulaObject = DataSourceBase.GetModelObject<InstrumentFormulaObject>(unitOfWork, instrumentFormulaObject),
            Order = OrderingHelper.GetNextOrder<OutputFieldFormulaObject>(StubCollection) };
    }

    static CriteriaOperator CreateOutputFieldCriteria(UnitOfWork unitOfWork, InstrumentFormulaObject instrumentFormulaObject) =>
        new BinaryOperator("InstrumentFormulaObject.Oid", instrumentFormulaObject.Oid);

    DeferredValue<IObjectRepository<OutputFieldFormulaObject>> CreateList(IUnitOfWorkProvider unitOfWorkProvider, InstrumentFormulaObject o) {
        return new DeferredValue<IObjectRepository<OutputFieldFormulaObject>>(() => {
            IObjectRepository<OutputFieldFormulaObject> outputField = unitOfWorkProvider.GetObjectsByCriteria<OutputFieldFormulaObject>(unitOfWork => CreateOutputFieldCriteria(unitOfWork, o));
            // Mapping and sort are set inside the deferred factory, before any caller receives the
            // repository, so the list always shows the ascending Order that MoveUp and MoveDown
            // change.
            outputField.AddMapping(typeof(OutputFieldFormulaObject), NewInstance(o));
            outputField.ApplySort(nameof(OutputFieldFormulaObject.Order), ListSortDirection.Ascending);
            return outputField;
        });
    }

    public IObjectRepository<OutputFieldFormulaObject> GetOutputFields() {
        return outputFields.Value;
    }

    public IModelHolder<OutputFieldFormulaObject> GetOutputFieldObjectSet() {
        return GetUnitOfWorkProvider().GetObjectSet<OutputFieldFormulaObject>(GetOutputFields());
    }

    public IModelCollection<OutputFieldFormulaObject, OutputFieldFormulaObject> GetNestedOutputFieldCollection(OutputFieldFormulaObject item) {
        return GetUnitOfWorkProvider().GetNestedCollection<OutputFieldFormulaObject, OutputFieldFormulaObject>(GetOutputFields(), item);
    }

    public IObjectCollection<OutputFieldFormulaObject, OutputFieldFormulaObject> GetChildOutputFieldCollection(OutputFieldFormulaObject item) {
        return GetUnitOfWorkProvider().GetChildCollection<OutputFieldFormulaObject, OutputFieldFormulaObject>(GetOutputFields(), item);
    }

    /// <summary>
    /// Reordering goes through the shared repository, so calling this loads the deferred query if
    /// nothing has loaded it yet.
    /// </summary>
    public void MoveUp(OutputFieldFormulaObject item) {
        OrderingHelper.MoveUp<OutputFieldFormulaObject>(GetOutputFields(), item);
    }

    public void MoveDown(OutputFieldFormulaObject item) {
        OrderingHelper.MoveDown<OutputFieldFormulaObject>(GetOutputFields(), item);
    }

    /// <summary>
    /// HasValue is checked first so that the refresh never forces the deferred query to
    /// load; the change event is raised either way.
    /// </summary>
    public override void OnRelevantChange() {
        if(outputFields.HasValue())
            GetOutputFields().Refresh();
        RaiseChanged(this, EventArgs.Empty);
    }
}
