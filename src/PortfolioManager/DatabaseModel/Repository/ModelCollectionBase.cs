using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Base of the object repositories: keeps the delete, insert and change subscribers and leaves the
/// list work to the subclass.
/// </summary>
public abstract class ModelCollectionBase<T> : IObjectRepository<T>, IObjectEvents<T> where T : ModelObjectBase
{
    private event EventHandler<ValueEventArgs<T>> itemDeleted;
    private event EventHandler<ValueEventArgs<T>> itemInserted;
    private event EventHandler<ValueEventArgs<T>> itemChanged;

    public void AddItemDeletedHandler(EventHandler<ValueEventArgs<T>> handler) => itemDeleted += handler;
    public void RemoveItemDeletedHandler(EventHandler<ValueEventArgs<T>> handler) => itemDeleted -= handler;
    public void AddItemInsertedHandler(EventHandler<ValueEventArgs<T>> handler) => itemInserted += handler;
    public void RemoveItemInsertedHandler(EventHandler<ValueEventArgs<T>> handler) => itemInserted -= handler;
    public void AddItemChangedHandler(EventHandler<ValueEventArgs<T>> handler) => itemChanged += handler;
    public void RemoveItemChangedHandler(EventHandler<ValueEventArgs<T>> handler) => itemChanged -= handler;

    protected void OnItemDeleted(T item) => itemDeleted?.Invoke(this, new ValueEventArgs<T>(item));
    protected void OnItemInserted(T item) => itemInserted?.Invoke(this, new ValueEventArgs<T>(item));
    protected void OnItemChanged(T item) => itemChanged?.Invoke(this, new ValueEventArgs<T>(item));

    public abstract SortableBindingList<T> DatabaseModelObjectCollection { get; }
    public abstract SortableBindingList<T> GetCollection();
    public abstract IUnitOfWorkProvider GetUnitOfWorkProvider();
    public abstract IReadOnlyDictionary<Type, ModelObjectFactory<T>> GetFactories();
    public abstract IObjectQuery<T> GetQueryBuilder();
    public abstract void DeleteAll();
    public abstract void DeleteItems(IEnumerable<T> databaseModelObjectCollection);
    public abstract void DeleteItem(T databaseModelObject);
    public abstract void AddMapping(Type description, ModelObjectFactory<T> alternateConstructorDelegate);
    public abstract void AddMapping(Type description, ObjectFactory<T> alternateConstructorDelegate);
    public abstract SubType CreateObject<SubType>(params object[] parameters) where SubType : T;
    public abstract bool RemoveFromList(T databaseModelObject);
    public abstract void AddToList(T databaseModelObject);
    public abstract bool Contains(T databaseModelObject);
    public abstract void Refresh();
    public abstract void SetFilter(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor);
    public abstract void SetFilter(Func<UnitOfWork, CriteriaOperator> constructor);
    public abstract void SetFilter(IObjectQuery<T> query);
    public abstract void SetSource(Func<UnitOfWork, CriteriaOperator> constructor);
    public abstract void SetSource(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor);
    public abstract void SetSource(IObjectQuery<T> query);
    public abstract void ApplySort(string property, ListSortDirection direction);
    public abstract void ApplySort(PropertyDescriptor propertyDescriptor, ListSortDirection direction);
    public abstract void ApplySort(Comparison<T> comparison);
    public abstract void ClearSort();
}
