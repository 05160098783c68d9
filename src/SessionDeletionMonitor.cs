/*
 * Relays each session's ObjectDeleting event to weakly held listeners, hooking the session on
 * attach and unhooking it on detach.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpo;

public sealed class SessionDeletionMonitor : TypedWeakEventManager<SessionDeletionMonitor, Session>
{
    protected override void OnSourceAttached(Session session) {
        session.ObjectDeleting += DeliverEvent;
    }

    protected override void OnSourceDetached(Session session) {
        session.ObjectDeleting -= DeliverEvent;
    }
}
