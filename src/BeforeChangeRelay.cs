/*
 * Connects an IUnitOfWorkProvider's before-change event to this weak event manager, subscribing
 * DeliverEvent when a source is attached and unsubscribing it when it is detached.
 */
using System;

public sealed class BeforeChangeRelay : TypedWeakEventManager<BeforeChangeRelay, IUnitOfWorkProvider>
{
	protected override void OnSourceAttached(IUnitOfWorkProvider source)
	{
		source.AddBeforeChange(new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(DeliverEvent));
	}

	protected override void OnSourceDetached(IUnitOfWorkProvider source)
	{
		source.RemoveBeforeChange(new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(DeliverEvent));
	}
}
