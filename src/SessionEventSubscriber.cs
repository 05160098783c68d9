using DevExpress.Xpo;

/// <summary>
/// Forwards each Session's AfterCommitNestedUnitOfWork event through DeliverEvent. It subscribes
/// when a source is attached and unsubscribes when it is detached.
/// </summary>
public sealed class SessionEventSubscriber : TypedWeakEventManager<SessionEventSubscriber, Session>
{
	protected override void OnSourceAttached(Session source)
	{
		source.AfterCommitNestedUnitOfWork += new SessionManipulationEventHandler(this.DeliverEvent);
	}

	protected override void OnSourceDetached(Session source)
	{
		source.AfterCommitNestedUnitOfWork -= new SessionManipulationEventHandler(this.DeliverEvent);
	}
}
