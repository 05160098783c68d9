/*
 * Relays a Window's Unloaded routed event through DeliverEvent, attaching the handler on attach
 * and removing it on detach.
 */
using System.Windows;

public sealed class WindowUnloadRelay : TypedWeakEventManager<WindowUnloadRelay, Window>
{
  protected override void OnSourceAttached(Window source)
  {
    source.Unloaded += new RoutedEventHandler(DeliverEvent);
  }

  protected override void OnSourceDetached(Window source)
  {
    source.Unloaded -= new RoutedEventHandler(DeliverEvent);
  }
}
