/*
 * Keeps a bindable, sortable list of model objects from one XPO unit of work. It merges objects
 * the caller adds explicitly, called tracked objects, with objects returned by a replaceable
 * query, and keys both sets by TemporaryKey. The query first runs in LoadAndMarkAll. Before that,
 * SetDataSource only stores the query; afterwards it runs the query at once. Refresh reloads
 * tracked objects by Oid, re-runs the query if the list is loaded, and rebuilds the binding list
 * from the union of both sets. Every public member other than Dispose throws
 * ObjectDisposedException once the list is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using PortfolioManager.DatabaseModel;

public sealed class UnitOfWorkList<T> : IDisposable
    where T : ModelObjectBase
{
    private bool _disposed;

    private readonly UnitOfWork _unitOfWork;
    private readonly XPClassInfo _classInfo;

    /// <summary>
    /// Treats objects with equal TemporaryKey as the same object, so an object present in both
    /// dictionaries appears only once in the binding list.
    /// </summary>
    private readonly IEqualityComparer<T> _temporaryKeyComparer;
    /// <summary>
    /// Objects added through AddObject; they survive a change of query and are re-fetched by Oid on
    /// each refresh.
    /// </summary>
    private readonly Dictionary<TemporaryKey, T> _trackedObjects;
    /// <summary>
    /// Results of the current query, cleared and refilled on every load.
    /// </summary>
    private readonly Dictionary<TemporaryKey, T> _queriedObjects;

    private readonly SortableBindingList<T> _bindingList;

    /// <summary>
    /// Set only by LoadAndMarkAll and never cleared; it decides whether SetDataSource and
    /// RefreshCore run the query.
    /// </summary>
    private bool _isLoaded;

    private IObjectQuery<T> _dataSource;

    public UnitOfWorkList(UnitOfWork unitOfWork, Func<UnitOfWork, XPQuery<T>, IQueryable<T>> queryFunction)
        : this(unitOfWork, new XpoQueryCache<T>(queryFunction))
    {
    }

    public UnitOfWorkList(UnitOfWork unitOfWork, Func<UnitOfWork, CriteriaOperator> queryFunction)
        : this(unitOfWork, new CriteriaObjectQuery<T>(queryFunction))
    {
    }

    public UnitOfWorkList(UnitOfWork unitOfWork, IObjectQuery<T> queryFunction)
    {
        _isLoaded = false;

        _unitOfWork = unitOfWork;
        _classInfo = _unitOfWork.GetClassInfo<T>();
        _dataSource = queryFunction;

        _temporaryKeyComparer = ComparerFactory.CreateEqualityComparer<T>((o1, o2) => o1.TemporaryKey.Equals(o2.TemporaryKey), o => o.TemporaryKey.GetHashCode());

        _trackedObjects = new Dictionary<TemporaryKey, T>();
        _queriedObjects = new Dictionary<TemporaryKey, T>();

        _bindingList = new SortableBindingList<T>();
    }

    public SortableBindingList<T> GetBindingList()
    {
        ThrowIfDisposed();
        return _bindingList;
    }

    public bool IsLoaded()
    {
        ThrowIfDisposed();
        return _isLoaded;
    }

    public IObjectQuery<T> GetDataSource()
    {
        ThrowIfDisposed();
        return _dataSource;
    }

    public void Sort(string property, ListSortDirection sortDirection)
    {
        ThrowIfDisposed();
        GetBindingList().Sort(property, sortDirection);
    }

    public void Sort(PropertyDescriptor property, ListSortDirection sortDirection)
    {
        ThrowIfDisposed();
        GetBindingList().Sort(property, sortDirection);
    }

    public void Sort(Comparison<T> comparison)
    {
        ThrowIfDisposed();
        GetBindingList().Sort(comparison);
    }

    public void ResetSort()
    {
        ThrowIfDisposed();
        GetBindingList().ClearSort();
    }

    public void SetDataSource(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> databaseQueryFunction)
    {
        ThrowIfDisposed();
        var databaseQuery = new XpoQueryCache<T>(databaseQueryFunction);
        SetDataSource(databaseQuery);
    }

    public void SetDataSource(Func<UnitOfWork, CriteriaOperator> databaseQueryFunction)
    {
        ThrowIfDisposed();
        var databaseQuery = new CriteriaObjectQuery<T>(databaseQueryFunction);
        SetDataSource(databaseQuery);
    }

    public void SetDataSource(IObjectQuery<T> databaseQuery)
    {
        ThrowIfDisposed();
        // Once loaded, the new query replaces the old one and runs immediately, so the list never
        // shows results from a query it no longer holds.
        if (IsLoaded())
        {
            RefreshDataSource(databaseQuery);
            return;
        }

        _dataSource = databaseQuery;
    }

    /// <summary>
    /// Application code calls this to get us to requery the database and reset our idea of what is in there.
    /// </summary>
    public void RefreshDataSource(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> databaseQueryFunction)
    {
        ThrowIfDisposed();
        var databaseQuery = new XpoQueryCache<T>(databaseQueryFunction);
        RefreshDataSource(databaseQuery);
    }

    /// <summary>
    /// Application code calls this to get us to requery the database and reset our idea of what is in there.
    /// </summary>
    public void RefreshDataSource(Func<UnitOfWork, CriteriaOperator> databaseQueryFunction)
    {
        ThrowIfDisposed();
        var databaseQuery = new CriteriaObjectQuery<T>(databaseQueryFunction);
        RefreshDataSource(databaseQuery);
    }

    /// <summary>
    /// Application code calls this to get us to requery the database and reset our idea of what is in there.
    /// </summary>
    public void RefreshDataSource(IObjectQuery<T> databaseQuery)
    {
        ThrowIfDisposed();
        _dataSource = databaseQuery;
        RefreshCore();
    }

    /// <summary>
    /// Application code calls this to get us to requery the database and reset our idea of what is in there.
    /// </summary>
    public void Refresh()
    {
        ThrowIfDisposed();
        RefreshCore();
    }

    private void RefreshCore()
    {
        bool changed = false;

        // The database call is skipped when nothing is tracked; false lets the unit of work return
        // objects it already holds instead of always reading them from the database.
        if (_trackedObjects.Count > 0)
        {
            var trackedValues = _trackedObjects.Values;
            List<long> oids = trackedValues.Select(o => o.Oid).ToList();
            ICollection reloaded = _unitOfWork.GetObjectsByKey(_classInfo, oids, false);
            // Dictionary.Add throws if two reloaded objects share a TemporaryKey.
            ReplaceTrackedObjects(reloaded.Cast<T>());

            changed = true;
        }

        // Before LoadAndMarkAll, a refresh touches only tracked objects and never runs the query.
        if (_isLoaded)
        {
            LoadQueriedObjects();
            changed = true;
        }

        // With nothing tracked and the list not loaded, the refresh leaves the binding list
        // untouched.
        if (changed)
        {
            UpdateBindingList();
        }
    }

    private void UpdateBindingList()
    {
        // Union yields tracked objects first; for example, tracked keys {A, B} and queried keys
        // {B, C} give A, B, C, with B taken from the tracked set.
        IEnumerable<T> combined = _trackedObjects.Values.Union(_queriedObjects.Values, _temporaryKeyComparer);

        GetBindingList().ResetItems(combined);
    }

    private void LoadQueriedObjects()
    {
        IEnumerable<T> queried = GetDataSource().GetList(_unitOfWork, _classInfo);
        ReplaceQueriedObjects(queried);
    }

    private void ReplaceTrackedObjects(IEnumerable<T> objects)
    {
        _trackedObjects.Clear();
        foreach (T n in objects)
        {
            _trackedObjects.Add(n.TemporaryKey, n);
        }
    }

    private void ReplaceQueriedObjects(IEnumerable<T> objects)
    {
        _queriedObjects.Clear();
        foreach (T n in objects)
        {
            _queriedObjects.Add(n.TemporaryKey, n);
        }
    }

    public void LoadAndMarkAll()
    {
        ThrowIfDisposed();
        LoadQueriedObjects();
        UpdateBindingList();
        // The flag is set only after the load succeeds, so a query that throws leaves the list
        // unloaded.
        _isLoaded = true;
    }

    public void AddObject(T o)
    {
        ThrowIfDisposed();
        // Dictionary.Add throws ArgumentException for a key that is already tracked, before the
        // binding list is changed.
        _trackedObjects.Add(o.TemporaryKey, o);
        GetBindingList().Add(o);
    }

    public bool RemoveObject(T o)
    {
        ThrowIfDisposed();
        // || stops at the first hit, so a hit in the queried set leaves any tracked entry with the
        // same key in place, and a later refresh that re-runs the query can bring the object back.
        bool removed = _queriedObjects.Remove(o.TemporaryKey) || _trackedObjects.Remove(o.TemporaryKey);
        if (removed)
        {
            GetBindingList().Remove(o);
        }

        return removed;
    }

    public bool ContainsObject(T o)
    {
        ThrowIfDisposed();
        return _queriedObjects.ContainsKey(o.TemporaryKey) || _trackedObjects.ContainsKey(o.TemporaryKey);
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            // Only the flag is set and nothing is released; a second call has no effect.
            _disposed = true;
        }
    }
}
