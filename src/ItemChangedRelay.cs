/*
 * Weak event manager that relays each attached source's item-changed event to its listeners
 * through DeliverEvent. The handler is added when a source is attached and removed when it is
 * detached.
 */
using System;
using PortfolioManager.DatabaseModel;

public sealed class ItemChangedRelay<T> : TypedWeakEventManager<ItemChangedRelay<T>, IObjectEvents<T>>
    where T : ModelObjectBase
{
    protected override void OnSourceAttached(IObjectEvents<T> source)
    {
        // Delegates built from the same instance method on the same target compare equal, so the
        // separate delegate created on detach can match this one.
        source.AddItemChangedHandler(new EventHandler<ValueEventArgs<T>>(DeliverEvent));
    }

    protected override void OnSourceDetached(IObjectEvents<T> source)
    {
        // Detaching removes the handler that attaching registered.
        source.RemoveItemChangedHandler(new EventHandler<ValueEventArgs<T>>(DeliverEvent));
    }
}
