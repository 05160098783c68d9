/*
 * Weak event manager that forwards each attached XPO Session's AfterCommitTransaction to listeners
 * through DeliverEvent, hooking the event on attach and unhooking it on detach.
 */
using PortfolioManager.DatabaseModel;

public sealed class SessionCommitNotifier : TypedWeakEventManager<SessionCommitNotifier, DevExpress.Xpo.Session> {
   protected override void OnSourceAttached(DevExpress.Xpo.Session session) {
      session.AfterCommitTransaction += new DevExpress.Xpo.SessionManipulationEventHandler(DeliverEvent);
   }

   protected override void OnSourceDetached(DevExpress.Xpo.Session session) {
      session.AfterCommitTransaction -= new DevExpress.Xpo.SessionManipulationEventHandler(DeliverEvent);
   }
}
