using System;
using System.Windows;

/// <summary>
/// Base for a per-type weak event manager; one instance per TManager is kept by WPF's
/// WeakEventManager registry, so sources hold listeners only weakly.
/// </summary>
public abstract class TypedWeakEventManager<TManager, TSource> : WeakEventManager where TManager : TypedWeakEventManager<TManager, TSource>, new() where TSource : class {
    public static TManager GetOrCreateManager() {
        Type managerType = typeof(TManager);
        // Reuses the manager already registered for this type so every caller shares one listener
        // table.
        var manager = WeakEventManager.GetCurrentManager(managerType) as TManager;
        if (manager == null) {
            manager = new TManager();
            WeakEventManager.SetCurrentManager(managerType, manager);
        }

        return manager;
    }

    public static void RegisterListener(TSource source, IWeakEventListener listener) {
        TypedWeakEventManager<TManager, TSource> currentManager = GetOrCreateManager();
        object obj = source;
        // WPF calls StartListening the first time a listener is added for a given source.
        currentManager.ProtectedAddListener(obj, listener);
    }

    public static void UnregisterListener(TSource source, IWeakEventListener listener) {
        TypedWeakEventManager<TManager, TSource> currentManager = GetOrCreateManager();
        object obj = source;
        // When the last listener for a source is removed, WPF calls StopListening for it.
        currentManager.ProtectedRemoveListener(obj, listener);
    }

    protected sealed override void StartListening(object source) {
        // The cast only fails if a source of another type was added, which the typed Register
        // methods prevent.
        this.OnSourceAttached((TSource)source);
    }

    protected sealed override void StopListening(object source) {
        this.OnSourceDetached((TSource)source);
    }

    protected abstract void OnSourceAttached(TSource source);

    protected abstract void OnSourceDetached(TSource source);
}
