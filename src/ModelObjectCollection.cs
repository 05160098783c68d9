using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;

public sealed class ModelObjectCollection<T> : DatabaseModelStore<T>, IModelHolder<T>, IModelObjectCollection<T>, IObjectRepository<T>, IObjectEvents<T>
    where T : ModelObjectBase {
    private readonly List<T> pendingItems;
    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> unitOfWorkChangedHandler;
    private readonly IObjectRepository<T> repository;

    // The set takes its repository's query and object factories, so it holds the same objects and
    // makes new ones of the mapped types in the nested session.
    public ModelObjectCollection(INestedSession session, IObjectRepository<T> repository)
        : base(session, repository.GetQueryBuilder(), repository.GetFactories().ToDictionary(pair => pair.Key, pair => pair.Value)) {
        this.repository = repository;
        pendingItems = new List<T>();
        unitOfWorkChangedHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(OnUnitOfWorkChanged);
        AddItemDeletedHandler(OnObjectDeleted);
        TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>.RegisterListener(session, unitOfWorkChangedHandler);
    }

    public INestedSession GetModel() {
        return (INestedSession)GetUnitOfWorkProvider();
    }

    public IObjectRepository<T> GetItems() {
        return repository;
    }

    private void OnObjectDeleted(object sender, ValueEventArgs<T> e) {
        pendingItems.Add(e.GetValue());
    }

    /// <summary>
    /// On a unit-of-work change, each pending item's parent in the current unit of work is added
    /// to the repository's list, then the pending list is cleared.
    /// </summary>
    private void OnUnitOfWorkChanged(object sender, ValueEventArgs<IUnitOfWorkProvider> e) {
        using (List<T>.Enumerator enumerator = pendingItems.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                T item = enumerator.Current;
                T parent = GetModel().CurrentUnitOfWork.GetParentObject<T>(item);
                repository.AddToList(parent);
            }
        }
        pendingItems.Clear();
    }
}
