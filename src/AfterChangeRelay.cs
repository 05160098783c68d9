/*
 * Forwards a unit-of-work provider's after-change notifications to DeliverEvent, subscribing when
 * a source is attached and unsubscribing when it is detached.
 */
using System;

public sealed class AfterChangeRelay : TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>
{
	protected override void OnSourceAttached(IUnitOfWorkProvider source)
	{
		source.AddAfterChange(new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(DeliverEvent));
	}

	protected override void OnSourceDetached(IUnitOfWorkProvider source)
	{
		source.RemoveAfterChange(new EventHandler<ValueEventArgs<IUnitOfWorkProvider>>(DeliverEvent));
	}
}
