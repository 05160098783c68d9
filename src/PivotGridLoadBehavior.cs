/*
 * Relays a PivotGridControl's Loaded event to weak listeners, hooking DeliverEvent on attach and
 * unhooking it on detach.
 */
using DevExpress.Xpf.PivotGrid;

public sealed class PivotGridLoadBehavior : TypedWeakEventManager<PivotGridLoadBehavior, PivotGridControl> {
	protected override void OnSourceAttached( PivotGridControl source ) {
		source.Loaded += DeliverEvent;
	}

	protected override void OnSourceDetached( PivotGridControl source ) {
		source.Loaded -= DeliverEvent;
	}
}
