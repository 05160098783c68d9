/*
 * Wraps a UnitOfWorkList built from a query and a unit of work, exposes it as a sortable binding
 * list, and routes create, delete, filter and sort calls to it. Objects leave the list when the
 * session reports their deletion, and save notifications become insert or change notifications
 * depending on whether the unit of work still sees the object as new. A ListChanged handler stamps
 * UpdatedAt on edited items and is detached around refreshes and filter changes so reloads do not
 * restamp objects. Subtype creation goes through a type-keyed factory dictionary filled by
 * AddMapping.
 */
using PortfolioManager.DatabaseModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;

/// <summary>
/// Keeps a binding list of session objects in step with session deletes and saves and with the
/// provider committing.
/// </summary>
public class DatabaseModelStore<T> : ModelCollectionBase<T> where T : ModelObjectBase
{
    private FileLabelFormatter labelFormatter;
    private IUnitOfWorkProvider unitOfWorkProvider;
    /// <summary>
    /// Owns the loaded objects and the binding list; every list, filter and sort operation below
    /// delegates to it.
    /// </summary>
    private UnitOfWorkList<T> binder;
    /// <summary>
    /// The four wrapped handlers are kept in fields so the store holds a reference to each of them
    /// for as long as it exists.
    /// </summary>
    private WeakEventHandler<ObjectManipulationEventArgs> deletedObjectEventDelegate;
    private WeakEventHandler<ObjectManipulationEventArgs> savedObjectEventDelegate;
    private WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> beforeCommitEventDelegate;
    private WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> afterCommitEventDelegate;
    /// <summary>
    /// Maps a requested subtype to its factory; CreateObject looks keys up here, and AddMapping
    /// replaces any existing entry for the same type.
    /// </summary>
    private Dictionary<Type, ModelObjectFactory<T>> alternateConstructors;

    public DatabaseModelStore(IUnitOfWorkProvider unitOfWorkProvider)
    {
        // The identity projection selects every persisted T with no filter.
        XpoQueryCache<T> query = new XpoQueryCache<T>(
            (unitOfWork, source) => source.Select(result => result)
        );
        Initialize(unitOfWorkProvider, query);
    }

    public DatabaseModelStore(
        IUnitOfWorkProvider unitOfWorkProvider,
        Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor
    )
    {
        XpoQueryCache<T> query = new XpoQueryCache<T>(constructor);
        Initialize(unitOfWorkProvider, query);
    }

    public DatabaseModelStore(
        IUnitOfWorkProvider unitOfWorkProvider,
        Func<UnitOfWork, CriteriaOperator> constructor
    )
    {
        CriteriaObjectQuery<T> query = new CriteriaObjectQuery<T>(constructor);
        Initialize(unitOfWorkProvider, query);
    }

    /// <summary>
    /// Stores the given factory dictionary by reference, so later AddMapping calls also change the
    /// caller's dictionary.
    /// </summary>
    protected DatabaseModelStore(
        IUnitOfWorkProvider unitOfWorkProvider,
        IObjectQuery<T> constructor,
        Dictionary<Type, ModelObjectFactory<T>> alternateConstructors
    )
    {
        Initialize(unitOfWorkProvider, constructor, alternateConstructors);
    }

    /// <summary>
    /// Returns the live dictionary as a read-only view, so mappings added later show up in it.
    /// </summary>
    public override IReadOnlyDictionary<Type, ModelObjectFactory<T>> GetFactories() =>
        this.alternateConstructors;

    public override IObjectQuery<T> GetQueryBuilder() => this.binder.GetDataSource();

    private void Initialize(IUnitOfWorkProvider unitOfWorkProvider, IObjectQuery<T> constructor)
    {
        // Starts with no factories, so CreateObject fails until AddMapping has registered the
        // requested type.
        Initialize(unitOfWorkProvider, constructor, new Dictionary<Type, ModelObjectFactory<T>>());
    }

    private void Initialize(
        IUnitOfWorkProvider unitOfWorkProvider,
        IObjectQuery<T> constructor,
        Dictionary<Type, ModelObjectFactory<T>> alternateConstructors
    )
    {
        this.labelFormatter = new FileLabelFormatter();
        this.unitOfWorkProvider = unitOfWorkProvider;
        this.alternateConstructors = alternateConstructors;
        // The unit of work is fetched once here for the binder; RegisterEvents fetches it again
        // from the provider for the session hooks.
        this.binder = new UnitOfWorkList<T>(
            unitOfWorkProvider.GetUnitOfWork(),
            constructor
        );
        this.deletedObjectEventDelegate = new WeakEventHandler<ObjectManipulationEventArgs>(
            new EventHandler<ObjectManipulationEventArgs>(OnObjectDeleted)
        );
        this.savedObjectEventDelegate = new WeakEventHandler<ObjectManipulationEventArgs>(
            new EventHandler<ObjectManipulationEventArgs>(OnObjectSaved)
        );
        this.beforeCommitEventDelegate = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(
            new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(OnBeforeCommit)
        );
        this.afterCommitEventDelegate = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(
            new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(OnAfterCommit)
        );
        // Must run last: AttachListChanged reads the binder's binding list, and the registrations
        // use the handler fields set above.
        RegisterEvents();
    }

    private void RegisterEvents()
    {
        AttachListChanged();
        // Deletion and save events come from the session (the unit of work); commit events come
        // from the provider itself.
        TypedWeakEventManager<
            SessionDeletionMonitor,
            Session
        >.RegisterListener(
            GetUnitOfWorkProvider().GetUnitOfWork(),
            deletedObjectEventDelegate
        );
        TypedWeakEventManager<
            SessionSaveHook,
            Session
        >.RegisterListener(
            GetUnitOfWorkProvider().GetUnitOfWork(),
            savedObjectEventDelegate
        );
        TypedWeakEventManager<
            BeforeChangeRelay,
            IUnitOfWorkProvider
        >.RegisterListener(GetUnitOfWorkProvider(), beforeCommitEventDelegate);
        TypedWeakEventManager<
            AfterChangeRelay,
            IUnitOfWorkProvider
        >.RegisterListener(GetUnitOfWorkProvider(), afterCommitEventDelegate);
    }

    private void AttachListChanged()
    {
        SortableBindingList<T> bindingList = binder.GetBindingList();
        // Each call adds one more subscription, so attaches and detaches must stay paired to keep
        // exactly one handler on the list.
        bindingList.ListChanged += new ListChangedEventHandler(OnListChanged);
    }

    private void DetachListChanged()
    {
        SortableBindingList<T> bindingList = binder.GetBindingList();
        // Delegate removal matches by target and method, so this fresh delegate removes the one
        // added in AttachListChanged.
        bindingList.ListChanged -= new ListChangedEventHandler(OnListChanged);
    }

    private void OnObjectDeleted(object sender, ObjectManipulationEventArgs e)
    {
        T value = e.Object as T;
        // RemoveObject returning false means the object was not in this list, so no deleted
        // notification is raised for objects this store never held.
        if (value == null || !binder.RemoveObject(value))
        {
            return;
        }
        OnItemDeleted(value);
    }

    private void OnObjectSaved(object sender, ObjectManipulationEventArgs e)
    {
        T value = e.Object as T;
        // Saves of objects outside this list are ignored.
        if (value == null || !Contains(value))
        {
            return;
        }
        // An object not yet committed in the current unit of work counts as inserted, e.g. one
        // made by CreateObject and then saved; an already stored object raises OnItemChanged
        // instead.
        if (unitOfWorkProvider.GetUnitOfWork().IsNewObject(value))
        {
            OnItemInserted(value);
        }
        else
        {
            OnItemChanged(value);
        }
    }

    /// <summary>
    /// Stops the timestamp handler while the provider commits; after the commit it is attached again.
    /// </summary>
    private void OnBeforeCommit(object sender, ValueEventArgs<IUnitOfWorkProvider> e)
    {
        DetachListChanged();
    }

    private void OnAfterCommit(object sender, ValueEventArgs<IUnitOfWorkProvider> e)
    {
        // Re-subscribes the single handler removed in OnBeforeCommit.
        AttachListChanged();
    }

    private void OnListChanged(object sender, ListChangedEventArgs e)
    {
        // Only edits stamp a time; additions, removals and resets pass through untouched.
        if (e.ListChangedType == ListChangedType.ItemChanged)
        {
            // Detached around the write so that, if setting UpdatedAt raises another ItemChanged,
            // the handler does not call itself again; e.NewIndex is the edited row's position in
            // the sending list.
            DetachListChanged();
            ((SortableBindingList<T>)sender)[e.NewIndex].UpdatedAt = DateTime.Now;
            AttachListChanged();
        }
    }

    public override void DeleteAll()
    {
        // Reading DatabaseModelObjectCollection loads the list first if it has not been loaded,
        // and the sequence goes through AsReusable before any item is deleted.
        this.DeleteItems(CollectionExtensions.AsReusable<T>(this.DatabaseModelObjectCollection));
    }

    public override void DeleteItems(IEnumerable<T> databaseModelObjectCollection)
    {
        foreach (T databaseModelObject in databaseModelObjectCollection)
        {
            DeleteItem(databaseModelObject);
        }
    }

    public override void DeleteItem(T databaseModelObject)
    {
        // The list itself is not changed here; the object is removed in OnObjectDeleted when the
        // session reports the deletion.
        databaseModelObject.DeleteFromSession();
    }

    public override void AddMapping(
        Type description,
        ModelObjectFactory<T> alternateConstructorDelegate
    ) => this.alternateConstructors[description] = alternateConstructorDelegate;

    /// <summary>
    /// Adapts a factory that also takes the list into the two-argument form; the binding list is
    /// read each time the factory runs, not when the mapping is added.
    /// </summary>
    public override void AddMapping(
        Type description,
        ObjectFactory<T> alternateConstructorDelegate
    ) =>
        this.alternateConstructors[description] =
            (UnitOfWork alternateUnitOfWorkSession, object[] transfromParameters) =>
                alternateConstructorDelegate(
                    alternateUnitOfWorkSession,
                    binder.GetBindingList(),
                    transfromParameters
                );

    /// <summary>
    /// The factory is chosen by the exact requested type: an unmapped type throws
    /// KeyNotFoundException, and the cast throws InvalidCastException if the created object is not
    /// a SubType.
    /// </summary>
    public override SubType CreateObject<SubType>(params object[] parameters) =>
        (SubType)(object)NewDatabaseModelObject(
            this.alternateConstructors[typeof(SubType)],
            parameters
        );

    private T NewDatabaseModelObject(
        ModelObjectFactory<T> alternateConstructor,
        object[] parameters
    )
    {
        // Created in the provider's current unit of work and added to the list at once, so the
        // caller gets an object already in the collection.
        T result = alternateConstructor(unitOfWorkProvider.GetUnitOfWork(), parameters);
        this.binder.AddObject(result);
        return result;
    }

    public override bool RemoveFromList(T databaseModelObject) =>
        this.binder.RemoveObject(databaseModelObject);

    public override void AddToList(T databaseModelObject)
    {
        // Adding an object already in the list does nothing, so the list never holds it twice.
        if (this.binder.ContainsObject(databaseModelObject))
        {
            return;
        }
        this.binder.AddObject(databaseModelObject);
    }

    public override bool Contains(T databaseModelObject) =>
        this.binder.ContainsObject(databaseModelObject);

    public override void Refresh()
    {
        // Detached during the reload so reloaded items do not get UpdatedAt set to the current
        // time.
        DetachListChanged();
        binder.Refresh();
        AttachListChanged();
    }

    public override void SetFilter(
        Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor
    )
    {
        XpoQueryCache<T> query = new XpoQueryCache<T>(constructor);
        SetFilter(query);
    }

    public override void SetFilter(
        Func<UnitOfWork, CriteriaOperator> constructor
    )
    {
        CriteriaObjectQuery<T> query = new CriteriaObjectQuery<T>(constructor);
        SetFilter(query);
    }

    public override void SetFilter(IObjectQuery<T> query)
    {
        // Same detach as Refresh while the binder reloads with the new query.
        DetachListChanged();
        this.binder.RefreshDataSource(query);
        AttachListChanged();
    }

    public override void SetSource(Func<UnitOfWork, CriteriaOperator> constructor)
    {
        // Hands the new source to the binder; unlike SetFilter, the ListChanged handler stays
        // attached meanwhile.
        this.binder.SetDataSource(constructor);
    }

    public override void SetSource(
        Func<UnitOfWork, XPQuery<T>, IQueryable<T>> constructor
    )
    {
        this.binder.SetDataSource(constructor);
    }

    public override void SetSource(IObjectQuery<T> query)
    {
        this.binder.SetDataSource(query);
    }

    public override void ApplySort(
        string property,
        ListSortDirection direction
    )
    {
        binder.Sort(property, direction);
    }

    public override void ApplySort(
        PropertyDescriptor propertyDescriptor,
        ListSortDirection direction
    )
    {
        binder.Sort(propertyDescriptor, direction);
    }

    public override void ApplySort(Comparison<T> comparison)
    {
        binder.Sort(comparison);
    }

    public override void ClearSort()
    {
        binder.ResetSort();
    }

    public override SortableBindingList<T> DatabaseModelObjectCollection
    {
        get
        {
            // Loads lazily on first access; GetCollection below returns the list without loading
            // it, so it may still be empty.
            if (!binder.IsLoaded())
            {
                binder.LoadAndMarkAll();
            }
            return binder.GetBindingList();
        }
    }

    public override SortableBindingList<T> GetCollection() => this.binder.GetBindingList();

    public override IUnitOfWorkProvider GetUnitOfWorkProvider() => this.unitOfWorkProvider;
}
