using DevExpress.Xpo;

/// <summary>
/// Delivers the change tracking events of a <see cref="Session"/>
/// </summary>
public sealed class SessionChangeTracker : TypedWeakEventManager<SessionChangeTracker, Session>
{
    protected override void OnSourceAttached(Session value)
    {
        // Attaching and detaching must use the same handler so the weak manager can unsubscribe.
        value.AfterBeginTrackingChanges += DeliverEvent;
    }

    protected override void OnSourceDetached(Session value)
    {
        value.AfterBeginTrackingChanges -= DeliverEvent;
    }
}
