using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// A filtered, sortable list of stored objects of one type in a unit of work. DeleteItem deletes the
/// given objects from their session (deferred deletion); AddToList puts an object in the list.
/// </summary>
public interface IObjectRepository<T> : IObjectEvents<T> where T : ModelObjectBase
{
    SortableBindingList<T> DatabaseModelObjectCollection { get; }

    SortableBindingList<T> GetCollection();

    IUnitOfWorkProvider GetUnitOfWorkProvider();

    IReadOnlyDictionary<Type, ModelObjectFactory<T>> GetFactories();

    IObjectQuery<T> GetQueryBuilder();

    void DeleteAll();

    void DeleteItems(IEnumerable<T> databaseModelObjectCollection);

    void DeleteItem(T databaseModelObject);

    void AddMapping(Type description, ModelObjectFactory<T> alternateConstructorDelegate);

    void AddMapping(Type description, ObjectFactory<T> alternateConstructorDelegate);

    SubType CreateObject<SubType>(params object[] parameters) where SubType : T;

    bool RemoveFromList(T databaseModelObject);

    void AddToList(T databaseModelObject);

    bool Contains(T databaseModelObject);

    void Refresh();

    void SetFilter(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor);

    void SetFilter(Func<UnitOfWork, CriteriaOperator> constructor);

    void SetFilter(IObjectQuery<T> query);

    void SetSource(Func<UnitOfWork, CriteriaOperator> constructor);

    void SetSource(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor);

    void SetSource(IObjectQuery<T> query);

    void ApplySort(string property, ListSortDirection direction);

    void ApplySort(PropertyDescriptor propertyDescriptor, ListSortDirection direction);

    void ApplySort(Comparison<T> comparison);

    void ClearSort();
}
