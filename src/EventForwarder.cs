using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Forwards item-deleted events through a weak event manager, so listeners do not keep the source
/// alive.
/// </summary>
public sealed class EventForwarder<T> : TypedWeakEventManager<EventForwarder<T>, IObjectEvents<T>> where T : ModelObjectBase
{
	protected override void OnSourceAttached(IObjectEvents<T> source)
	{
		source.AddItemDeletedHandler(new EventHandler<ValueEventArgs<T>>(DeliverEvent));
	}

	protected override void OnSourceDetached(IObjectEvents<T> source)
	{
		// A fresh delegate still removes the attached one, because delegate equality compares
		// target and method.
		source.RemoveItemDeletedHandler(new EventHandler<ValueEventArgs<T>>(DeliverEvent));
	}
}
