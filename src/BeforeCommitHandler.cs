using DevExpress.Xpo;

/// <summary>
/// weak event manager that relays the before-commit event of a session
/// </summary>
public sealed class BeforeCommitHandler : TypedWeakEventManager<BeforeCommitHandler, Session>
{
    protected override void OnSourceAttached(Session session)
    {
        // the handler is built from DeliverEvent so the session holds this manager rather than the
        // listeners, which stay weakly referenced
        session.BeforeCommitTransaction += new SessionManipulationEventHandler(DeliverEvent);
    }

    protected override void OnSourceDetached(Session session)
    {
        // must match the delegate added on attach so the subscription is removed
        session.BeforeCommitTransaction -= new SessionManipulationEventHandler(DeliverEvent);
    }
}
