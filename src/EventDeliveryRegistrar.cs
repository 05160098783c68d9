/// <summary>
/// Weak event manager delivering the events of registered relays.
/// </summary>
public sealed class EventDeliveryRegistrar : TypedWeakEventManager<EventDeliveryRegistrar, DispatcherEventRelay>
{
    /// <summary>
    /// Handlers are compared by delegate target and method, so the new instance created on detach
    /// still removes this one.
    /// </summary>
    protected override void OnSourceAttached(DispatcherEventRelay instance)
    {
        instance.AddHandler(new TransactionChangedHandler(DeliverEvent));
    }

    protected override void OnSourceDetached(DispatcherEventRelay instance)
    {
        instance.RemoveHandler(new TransactionChangedHandler(DeliverEvent));
    }
}
