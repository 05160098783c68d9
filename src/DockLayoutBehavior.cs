using DevExpress.Xpf.Docking;

/// <summary>
/// Subscribes to Unloaded when a layout manager is attached and unsubscribes when it is detached.
/// </summary>
public sealed class DockLayoutBehavior : TypedWeakEventManager<DockLayoutBehavior, DockLayoutManager>
{
	protected override void OnSourceAttached(DockLayoutManager source)
	{
		source.Unloaded += this.DeliverEvent;
	}

	protected override void OnSourceDetached(DockLayoutManager source)
	{
		source.Unloaded -= this.DeliverEvent;
	}
}
