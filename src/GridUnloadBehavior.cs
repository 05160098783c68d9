using System.Windows;
using DevExpress.Xpf.Grid;

/// <summary>
/// Forwards a grid's Unloaded event to weak listeners, so listeners do not keep the grid alive.
/// </summary>
public sealed class GridUnloadBehavior : TypedWeakEventManager<GridUnloadBehavior, GridControl>
{
	protected override void OnSourceAttached(GridControl source)
	{
		FrameworkElement element = source;
		element.Unloaded += DeliverEvent;
	}

	protected override void OnSourceDetached(GridControl source)
	{
		FrameworkElement element = source;
		// Must remove the same handler added on attach, or the grid keeps delivering events.
		element.Unloaded -= DeliverEvent;
	}
}
