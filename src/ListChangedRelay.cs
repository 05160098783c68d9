/*
 * Relays an IBindingList's ListChanged event through DeliverEvent, hooking the handler when a
 * source is attached and unhooking it on detach.
 */
using System.ComponentModel;

public sealed class ListChangedRelay : TypedWeakEventManager<ListChangedRelay, IBindingList>
{
  protected override void OnSourceAttached(IBindingList source)
  {
    source.ListChanged += new ListChangedEventHandler(DeliverEvent);
  }

  protected override void OnSourceDetached(IBindingList source)
  {
    source.ListChanged -= new ListChangedEventHandler(DeliverEvent);
  }
}
