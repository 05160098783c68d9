/*
 * Abstract base for a model collection that leaves selection, deletion, children and a
 * unit-of-work provider to subclasses and publishes deleted, inserted and changed notifications
 * for its items. Subscribers attach through the Add and Remove handler methods, and subclasses
 * fire the events with the protected Raise methods, each passing itself as sender and the item
 * wrapped in ValueEventArgs.
 */
using System;
using System.Collections.ObjectModel;
using PortfolioManager.DatabaseModel;

public abstract class EventedModelBase<T0, T1> : IObjectCollection<T0, T1>, IModelObjectSource<T1>, IObjectEvents<T1> where T0 : ModelObjectBase where T1 : T0 {
    private event EventHandler<ValueEventArgs<T1>> itemDeleted;
    private event EventHandler<ValueEventArgs<T1>> itemInserted;
    private event EventHandler<ValueEventArgs<T1>> itemChanged;
    public abstract void DeleteSelectedItem();
    public abstract T1 SelectedItem();
    public abstract IUnitOfWorkProvider GetUnitOfWorkProvider();
    public abstract ReadOnlyCollection<T0> GetChildren();
    public void AddItemDeletedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemDeleted += handler;
    }
    public void RemoveItemDeletedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemDeleted -= handler;
    }
    public void AddItemInsertedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemInserted += handler;
    }
    public void RemoveItemInsertedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemInserted -= handler;
    }
    public void AddItemChangedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemChanged += handler;
    }
    public void RemoveItemChangedHandler(EventHandler<ValueEventArgs<T1>> handler) {
        itemChanged -= handler;
    }
    /// <summary>
    /// Raises the deleted event; no event fires when nobody has subscribed.
    /// </summary>
    protected void RaiseDeleted(T1 item) {
        // Copying the delegate to a local first means a handler removed by another thread between
        // the null check and the call cannot cause a null invocation.
        var handler = itemDeleted;
        if (handler != null)
            handler(this, new ValueEventArgs<T1>(item));
    }
    /// <summary>
    /// Raises the inserted event for an item saved as new.
    /// </summary>
    protected void RaiseInserted(T1 item) {
        var handler = itemInserted;
        if (handler != null)
            handler(this, new ValueEventArgs<T1>(item));
    }
    /// <summary>
    /// Raises the changed event for subscribers added with AddItemChangedHandler.
    /// </summary>
    protected void RaiseUpdated(T1 item) {
        var handler = itemChanged;
        if (handler != null)
            handler(this, new ValueEventArgs<T1>(item));
    }
}
