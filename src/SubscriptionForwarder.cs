/*
 * Weak event manager for collection-changed events: attaching a source subscribes DeliverEvent to
 * CollectionChanged, and detaching removes that same handler.
 */
using System.Collections.Specialized;

public sealed class SubscriptionForwarder :
    TypedWeakEventManager<SubscriptionForwarder, INotifyCollectionChanged>
{
    protected override void OnSourceAttached(INotifyCollectionChanged source)
    {
        source.CollectionChanged += DeliverEvent;
    }

    protected override void OnSourceDetached(INotifyCollectionChanged source)
    {
        source.CollectionChanged -= DeliverEvent;
    }
}
