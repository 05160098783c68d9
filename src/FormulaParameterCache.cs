/*
 * Provides the parameter objects that belong to one formula. They are held in a deferred
 * repository that loads only parameters whose FormulaObject.Oid matches that formula. The same
 * repository registers a creation factory for each of fourteen parameter subtypes. GetParameters
 * reads that repository, and the object set, nested and child collection methods pass it to the
 * unit-of-work provider from the base class. OnRelevantChange refreshes the repository only once
 * it holds a value, then raises the change event.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

public sealed class FormulaParameterCache : DataSourceBase
{
    /// <summary>
    /// Holds the repository built by _getParameterObjects; the constructor sets it once, and it is
    /// read only through GetParameters or checked with HasValue.
    /// </summary>
    readonly DeferredValue<IObjectRepository<ParameterObject>> _parameterObjectsLazy;

    public FormulaParameterCache(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, FormulaObject formulaObject) : base(unitOfWorkProvider, subscribeToMessages)
    {
        _parameterObjectsLazy = _getParameterObjects(unitOfWorkProvider, formulaObject);
    }

    /// <summary>
    /// Builds a factory that creates a T for a given unit of work and attaches it to the formula,
    /// so new parameters pass the same FormulaObject.Oid filter the repository loads with.
    /// </summary>
    static ModelObjectFactory<ParameterObject> _createParameterFactory<T>(FormulaObject formulaObject) where T : ParameterObject
    {
        return new ModelObjectFactory<ParameterObject>((unitOfWork, objects) =>
        {
            // Activator.CreateInstance needs T to have a public constructor taking the unit of
            // work, or it throws when a parameter is created.
            var parameterObject = (ParameterObject)Activator.CreateInstance(typeof(T), unitOfWork);
            // The formula is fetched through GetModelObject for the unit of work passed in, rather
            // than assigning the instance captured when the factory was built.
            parameterObject.FormulaObject = GetModelObject<FormulaObject>(unitOfWork, formulaObject);
            return parameterObject;
        });
    }

    static DeferredValue<IObjectRepository<ParameterObject>> _getParameterObjects(IUnitOfWorkProvider unitOfWorkProvider, FormulaObject formulaObject)
    {
        return new DeferredValue<IObjectRepository<ParameterObject>>(() =>
        {
            // Only this formula's parameters: their names are unique per formula.
            Func<UnitOfWork, CriteriaOperator> criteriaOperatorFunc = unitOfWork => new BinaryOperator("FormulaObject.Oid", formulaObject.Oid);

            // The criteria delegate takes a unit of work but ignores it, so every unit of work
            // gets the same Oid filter.
            var parameterObjects = unitOfWorkProvider.GetObjectsByCriteria<ParameterObject>(criteriaOperatorFunc);
            // Each AddMapping pairs one concrete parameter type with its factory; a parameter type
            // not listed in these fourteen calls gets no factory in this repository.
            parameterObjects.AddMapping(typeof(BoolParameterObject), _createParameterFactory<BoolParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(DateTimeParameterObject), _createParameterFactory<DateTimeParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(DoubleParameterObject), _createParameterFactory<DoubleParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(DecimalParameterObject), _createParameterFactory<DecimalParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(IntegerParameterObject), _createParameterFactory<IntegerParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(StringParameterObject), _createParameterFactory<StringParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(AccountParameterObject), _createParameterFactory<AccountParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(WatchListParameterObject), _createParameterFactory<WatchListParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(TradeGroupParameterObject), _createParameterFactory<TradeGroupParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(TradeGroupsParameterObject), _createParameterFactory<TradeGroupsParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(TradeGroupUnionParameterObject), _createParameterFactory<TradeGroupUnionParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(TradeGroupUnionsParameterObject), _createParameterFactory<TradeGroupUnionsParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(CurrencyParameterObject), _createParameterFactory<CurrencyParameterObject>(formulaObject));
            parameterObjects.AddMapping(typeof(TickerParameterObject), _createParameterFactory<TickerParameterObject>(formulaObject));

            return parameterObjects;
        });
    }

    public IObjectRepository<ParameterObject> GetParameters()
    {
        // Every caller shares this one repository, so edits and refreshes seen through one caller
        // apply to all.
        return _parameterObjectsLazy.Value;
    }

    public IModelHolder<ParameterObject> GetParameterObjectSet()
    {
        // Reading GetParameters here loads the repository if nothing has read it yet.
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetObjectSet(GetParameters());
    }

    public IModelCollection<ParameterObject, TParameterObject> GetNestedParameterCollection<TParameterObject>(TParameterObject parameterObject) where TParameterObject : ParameterObject
    {
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetNestedCollection(GetParameters(), parameterObject);
    }

    public IObjectCollection<ParameterObject, TParameterObject> GetChildParameterCollection<TParameterObject>(TParameterObject parameterObject) where TParameterObject : ParameterObject
    {
        var unitOfWorkProvider = GetUnitOfWorkProvider();

        return unitOfWorkProvider.GetChildCollection(GetParameters(), parameterObject);
    }

    public override void OnRelevantChange()
    {
        // Refreshing is skipped when the repository has never been loaded, so a change signal does
        // not trigger a load.
        if (_parameterObjectsLazy.HasValue())
            GetParameters().Refresh();

        // Listeners are notified whether or not the list was refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }
}
