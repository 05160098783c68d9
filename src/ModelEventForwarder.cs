using System;

/// <summary>
/// Weak event manager that forwards item-inserted events, so a listener does not keep the event
/// source alive.
/// </summary>
public sealed class ModelEventForwarder<T0> : TypedWeakEventManager<ModelEventForwarder<T0>, IObjectEvents<T0>> where T0 : PortfolioManager.DatabaseModel.ModelObjectBase
{
    protected override void OnSourceAttached(IObjectEvents<T0> registrar)
    {
        registrar.AddItemInsertedHandler(new EventHandler<ValueEventArgs<T0>>(this.DeliverEvent));
    }

    protected override void OnSourceDetached(IObjectEvents<T0> registrar)
    {
        // Removal relies on delegate equality: a new delegate for the same method and target
        // matches the one added on attach.
        registrar.RemoveItemInsertedHandler(new EventHandler<ValueEventArgs<T0>>(this.DeliverEvent));
    }
}
