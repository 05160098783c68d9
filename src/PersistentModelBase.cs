using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Represents abstract persistent model bound to a unit of work.
/// </summary>
public abstract class PersistentModelBase : IDisposable, IUnitOfWorkProvider
{
    #region Private

    bool _disposed;
    readonly UnitOfWork _uow;

    #endregion

    #region Constructors and Finalizers

    /// <summary>
    ///  Initializes a new instance of the PersistentModelBase class.
    /// </summary>
    /// <param name="uow">The unit of work object.</param>
    protected PersistentModelBase(UnitOfWork uow)
    {
        // The unit of work is owned by this model from here on: Dispose disposes it, so callers
        // must not share it with another owner.
        _uow = uow;
        // Commit events can also fire for nested sessions of this unit of work; the session check
        // keeps those from raising BeforeChange here.
        GetUnitOfWork().BeforeCommitTransaction += (o, s) =>
        {
            // Only a commit of this model's own unit of work raises BeforeChange; commits of
            // nested units of work are ignored.
            if (s.Session == GetUnitOfWork())
                OnBeforeChange(this, new ValueEventArgs<IUnitOfWorkProvider>(this));
        };
        // The handlers stay subscribed for the life of the unit of work and capture this model, so
        // the unit of work keeps the model reachable.
        GetUnitOfWork().AfterCommitTransaction += (o, s) =>
        {
            // As above, AfterChange is raised only for this model's own unit of work, after its
            // transaction has been committed.
            if (s.Session == GetUnitOfWork())
                OnAfterChange(this, new ValueEventArgs<IUnitOfWorkProvider>(this));
        };
    }

    #endregion 

    #region Properties

    /// <summary>
    /// Gets the unit of work of this model.
    /// </summary>
    public UnitOfWork GetUnitOfWork()
    {
        return _uow;
    }

    /// <summary>
    ///  When implemented in a derived class, gets a value indicating whether the model is loaded.
    /// </summary>
    public abstract bool IsLoaded { get; }

    #endregion  

    #region Methods

    /// <summary>
    ///  When implemented in a derived class, commits the changes of the model.
    /// </summary>
    public abstract void CommitChanges();

    /// <summary>
    /// Creates a nested session provider bound to this model.
    /// </summary>
    /// <returns>A nested session.</returns>
    public INestedSession CreateNestedSession()
    {
        // Every factory method checks disposal first, because each returned object works against
        // the unit of work that Dispose has released.
        ThrowIfDisposed();
        return new NestedUnitOfWorkProvider(this);
    }
    /// <summary>
    /// Gets an object repository for the specified type of object. 
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <returns>An object repository.</returns>
    public IObjectRepository<T> GetObjects<T>() where T : ModelObjectBase
    {
        ThrowIfDisposed();
        return new DatabaseModelStore<T>(this);
    }
    /// <summary>
    /// Gets an object repository with the predefined selection criteria 
    /// for the specified type of object.
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <param name="criteriaParamsFunc">The selection criteria.</param>
    /// <returns>An object repository.</returns>
    public IObjectRepository<T> GetObjectsByCriteria<T>(
        Func<UnitOfWork, CriteriaOperator> criteriaParamsFunc) where T : ModelObjectBase
    {
        ThrowIfDisposed();
        return new DatabaseModelStore<T>(this, criteriaParamsFunc);
    }
    /// <summary>
    /// Gets an object repository with the predefined selection result list 
    /// for the specified type of object.
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <param name="query">The selection function.</param>
    /// <returns>An object repository.</returns>
    public IObjectRepository<T> GetObjectsByCriteria<T>(Func<UnitOfWork, XPQuery<T>, 
        IQueryable<T>> query) where T : ModelObjectBase
    {
        ThrowIfDisposed();
        return new DatabaseModelStore<T>(this, query);
    }
    /// <summary>
    /// Gets a collection view of the specified object based on the repository 
    /// of the parent objects.
    /// </summary>
    /// <typeparam name="ParentObjectT">The type of the parent object.</typeparam>
    /// <typeparam name="ObjectT">The type of the specified object.</typeparam>
    /// <param name="parentRepository">The repository of the parent objects.</param>
    /// <param name="obj">The specified object.</param>
    /// <returns>An object collection.</returns>
    public IObjectCollection<ParentObjectT, ObjectT> GetChildCollection<ParentObjectT, ObjectT>(
        IObjectRepository<ParentObjectT> parentRepository, ObjectT obj)
        where ParentObjectT : ModelObjectBase where ObjectT : ParentObjectT
    {
        ThrowIfDisposed();
        return new ObjectCollectionView<ParentObjectT, ObjectT>(parentRepository, obj);
    }
    /// <summary>
    /// Gets a set of objects of the specified repository within a nested unit of work.
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <param name="repository">The object repository.</param>
    /// <returns>A model holder.</returns>
    public IModelHolder<T> GetObjectSet<T>(IObjectRepository<T> repository) where T : ModelObjectBase
    {
        ThrowIfDisposed();
        // Each call builds a fresh nested unit of work, so changes made through the returned set
        // stay apart from the parent until that nested session commits.
        return new ModelObjectCollection<T>(new NestedUnitOfWorkProvider(this), repository);
    }
    /// <summary>
    /// Gets a nested collection of the specified object within a nested unit of work.
    /// </summary>
    /// <typeparam name="ParentObjectT">The type of the parent object.</typeparam>
    /// <typeparam name="ObjectT">The type of the specified object.</typeparam>
    /// <param name="parentRepository">The repository of the parent objects.</param>
    /// <param name="obj">The specified object.</param>
    /// <returns>A model collection.</returns>
    public IModelCollection<ParentObjectT, ObjectT> GetNestedCollection<ParentObjectT, ObjectT>(
        IObjectRepository<ParentObjectT> parentRepository, ObjectT obj)
        where ParentObjectT : ModelObjectBase where ObjectT : ParentObjectT
    {
        ThrowIfDisposed();
        // The nested view also gets its own nested unit of work; two calls never share pending
        // changes.
        return new NestedObjectView<ParentObjectT, ObjectT>(new NestedUnitOfWorkProvider(this), parentRepository, obj);
    }
    /// <summary>
    /// Gets an observer of the specified object.
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <param name="obj">The specified object.</param>
    /// <returns>A model object source.</returns>
    public IModelObjectSource<T> GetValueCollection<T>(T obj) where T : ModelObjectBase
    {
        ThrowIfDisposed();
        // The observer is bound to this model directly, not to a nested session.
        return new ModelObjectObserver<T>(this, obj);
    }
    /// <summary>
    /// Checks the state of the model.
    /// If the model has been disposed, throws an ObjectDisposedException exception.
    /// </summary>
    protected virtual void ThrowIfDisposed()
    {
        if (_disposed) throw new ObjectDisposedException(GetType().FullName);
    }
    /// <summary>
    /// Releases all resources.
    /// </summary>
    public void Dispose()
    {
        // Passing true disposes the unit of work; the finalizer path would pass false and leave it
        // alone, since it may already be finalized.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Disposes the unit of work of this model.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        // Repeated Dispose calls are no-ops, so the unit of work is disposed at most once.
        if (!_disposed)
        {
            if (disposing)
            {
                GetUnitOfWork().Dispose();
            }
            // Set even when disposing is false, so ThrowIfDisposed fails afterwards on either
            // path.
            _disposed = true;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Occurs before the changes are committed.
    /// </summary>
    public event EventHandler<ValueEventArgs<IUnitOfWorkProvider>> BeforeChange;
    /// <summary>
    /// Occurs after the changes are committed.
    /// </summary>
    public event EventHandler<ValueEventArgs<IUnitOfWorkProvider>> AfterChange;
    public void AddBeforeChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler) => BeforeChange += handler;

    public void RemoveBeforeChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler) => BeforeChange -= handler;

    public void AddAfterChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler) => AfterChange += handler;

    public void RemoveAfterChange(EventHandler<ValueEventArgs<IUnitOfWorkProvider>> handler) => AfterChange -= handler;

    /// <summary>
    /// Raises the BeforeChange event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Event arguments for the event.</param>
    protected virtual void OnBeforeChange(object sender, ValueEventArgs<IUnitOfWorkProvider> e)
    {
        BeforeChange?.Invoke(sender, e);
    }
    /// <summary>
    /// Raises the AfterChange event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Event arguments for the event.</param>
    protected virtual void OnAfterChange(object sender, ValueEventArgs<IUnitOfWorkProvider> e)
    {
        AfterChange?.Invoke(sender, e);
    }
    #endregion 
}
