/// <summary>
/// Base for model editors that publish delete, insert and change notifications for items of type T0.
/// </summary>
public abstract class ModelEventSource<T0> : IModelObjectSource<T0>, IObjectEvents<T0> where T0 : PortfolioManager.DatabaseModel.ModelObjectBase {
    /// <summary>
    /// Subclasses decide how deletion happens, and listeners hear of it only if the subclass calls
    /// RaiseDeleted.
    /// </summary>
    public abstract void DeleteSelectedItem();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract IUnitOfWorkProvider GetUnitOfWorkProvider();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract T0 SelectedItem();
    /// <summary>
    /// Multicast delegate holding the deletion listeners, where null means none are subscribed. It
    /// is written only through the compare-exchange loops below.
    /// </summary>
    private System.EventHandler<ValueEventArgs<T0>> itemDeletedHandlers;

    [System.Runtime.CompilerServices.SpecialName]
    public void AddItemDeletedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        // Lock-free add: take a snapshot, build the combined delegate from it, and publish it only
        // if the field still holds that snapshot. If another thread swapped in a different list in
        // the meantime, CompareExchange returns that newer list and the loop retries from it, so
        // no concurrent subscription is lost.
        System.EventHandler<ValueEventArgs<T0>> current = itemDeletedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            System.EventHandler<ValueEventArgs<T0>> combined = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemDeletedHandlers, combined, previous);
        } while (current != previous);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveItemDeletedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        System.EventHandler<ValueEventArgs<T0>> current = itemDeletedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            // Delegate.Remove takes out the last matching occurrence and returns the list
            // unchanged if the handler is absent. Removing the only handler yields null.
            System.EventHandler<ValueEventArgs<T0>> remaining = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemDeletedHandlers, remaining, previous);
        } while (current != previous);
    }
    /// <summary>
    /// Each event has its own field, so the three handler lists are combined and swapped
    /// independently.
    /// </summary>
    private System.EventHandler<ValueEventArgs<T0>> itemInsertedHandlers;

    [System.Runtime.CompilerServices.SpecialName]
    public void AddItemInsertedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        // Uses the same snapshot-and-retry loop as AddItemDeletedHandler, applied to the insertion
        // list.
        System.EventHandler<ValueEventArgs<T0>> current = itemInsertedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            System.EventHandler<ValueEventArgs<T0>> combined = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemInsertedHandlers, combined, previous);
        } while (current != previous);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveItemInsertedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        // If the handler was never added, the swap writes back the same list and the loop ends
        // after one pass.
        System.EventHandler<ValueEventArgs<T0>> current = itemInsertedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            System.EventHandler<ValueEventArgs<T0>> remaining = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemInsertedHandlers, remaining, previous);
        } while (current != previous);
    }
    /// <summary>
    /// Change listeners are kept apart from insert and delete listeners, so a caller can subscribe
    /// to one event alone.
    /// </summary>
    private System.EventHandler<ValueEventArgs<T0>> itemChangedHandlers;

    [System.Runtime.CompilerServices.SpecialName]
    public void AddItemChangedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        System.EventHandler<ValueEventArgs<T0>> current = itemChangedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            System.EventHandler<ValueEventArgs<T0>> combined = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemChangedHandlers, combined, previous);
        } while (current != previous);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveItemChangedHandler(System.EventHandler<ValueEventArgs<T0>> handler) {
        System.EventHandler<ValueEventArgs<T0>> current = itemChangedHandlers;
        System.EventHandler<ValueEventArgs<T0>> previous;
        do {
            previous = current;
            System.EventHandler<ValueEventArgs<T0>> remaining = (System.EventHandler<ValueEventArgs<T0>>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemChangedHandlers, remaining, previous);
        } while (current != previous);
    }

    protected void RaiseDeleted(T0 item) {
        // Copying the field to a local means a concurrent unsubscribe that nulls the field between
        // the check and the call cannot throw. A handler removed after the copy may still run this
        // once.
        System.EventHandler<ValueEventArgs<T0>> handlers = itemDeletedHandlers;
        // Handlers run synchronously in subscription order, with this source as sender. An
        // exception from one handler stops the rest and reaches the caller.
        if (handlers != null) handlers(this, new ValueEventArgs<T0>(item));
    }

    protected void RaiseInserted(T0 item) {
        // Uses the same snapshot-then-invoke guard as RaiseDeleted.
        System.EventHandler<ValueEventArgs<T0>> handlers = itemInsertedHandlers;
        if (handlers != null) handlers(this, new ValueEventArgs<T0>(item));
    }

    protected void RaiseChanged(T0 item) {
        // Uses the same snapshot-then-invoke guard as RaiseDeleted.
        System.EventHandler<ValueEventArgs<T0>> handlers = itemChangedHandlers;
        if (handlers != null) handlers(this, new ValueEventArgs<T0>(item));
    }
}
