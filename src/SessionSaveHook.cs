/*
 * Links XPO sessions to a typed weak event manager: attaching a session subscribes DeliverEvent to
 * its ObjectSaving event, and detaching removes that same subscription.
 */
using DevExpress.Xpo;

public sealed class SessionSaveHook : TypedWeakEventManager<SessionSaveHook, DevExpress.Xpo.Session>
{
    protected override void OnSourceDetached(DevExpress.Xpo.Session source)
    {
        source.ObjectSaving -= new DevExpress.Xpo.ObjectManipulationEventHandler(DeliverEvent);
    }

    protected override void OnSourceAttached(DevExpress.Xpo.Session source)
    {
        source.ObjectSaving += new DevExpress.Xpo.ObjectManipulationEventHandler(DeliverEvent);
    }
}
