/*
 * Routes each attached BarButtonItem's ItemClick through the base weak event manager's
 * DeliverEvent, hooking on attach and unhooking on detach.
 */
using DevExpress.Xpf.Bars;

public sealed class ClickEventBinding :
    TypedWeakEventManager<ClickEventBinding, BarButtonItem>
{
    protected override void OnSourceAttached(BarButtonItem instance)
    {
        instance.ItemClick += DeliverEvent;
    }

    protected override void OnSourceDetached(BarButtonItem instance)
    {
        instance.ItemClick -= DeliverEvent;
    }
}
