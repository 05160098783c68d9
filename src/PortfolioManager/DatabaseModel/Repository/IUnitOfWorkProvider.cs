using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// A model bound to a unit of work, handing out repositories and views over its objects.
/// </summary>
public interface IUnitOfWorkProvider
{
    UnitOfWork GetUnitOfWork();

    bool IsLoaded { get; }

    void CommitChanges();

    INestedSession CreateNestedSession();

    IObjectRepository<T> GetObjects<T>() where T : ModelObjectBase;

    IObjectRepository<T> GetObjectsByCriteria<T>(Func<UnitOfWork, CriteriaOperator> criteriaParamsFunc) where T : ModelObjectBase;

    IObjectRepository<T> GetObjectsByCriteria<T>(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> query) where T : ModelObjectBase;

    IObjectCollection<ParentObjectT, ObjectT> GetChildCollection<ParentObjectT, ObjectT>(IObjectRepository<ParentObjectT> parentRepository, ObjectT obj)
        where ParentObjectT : ModelObjectBase where ObjectT : ParentObjectT;

    IModelHolder<T> GetObjectSet<T>(IObjectRepository<T> repository) where T : ModelObjectBase;

    IModelCollection<ParentObjectT, ObjectT> GetNestedCollection<ParentObjectT, ObjectT>(IObjectRepository<ParentObjectT> parentRepository, ObjectT obj)
        where ParentObjectT : ModelObjectBase where ObjectT : ParentObjectT;

    IModelObjectSource<T> GetValueCollection<T>(T obj) where T : ModelObjectBase;

    void AddBeforeChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler);

    void RemoveBeforeChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler);

    void AddAfterChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler);

    void RemoveAfterChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler);
}
