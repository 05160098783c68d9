/*
 * Forwards each attached window's Closed event through DeliverEvent, subscribing when a window is
 * attached and unsubscribing when it is detached.
 */
using System.Windows;

public sealed class WindowCloseHandler : TypedWeakEventManager<WindowCloseHandler, System.Windows.Window> {
    protected override void OnSourceAttached(System.Windows.Window obj) {
        obj.Closed += DeliverEvent;
    }

    protected override void OnSourceDetached(System.Windows.Window obj) {
        obj.Closed -= DeliverEvent;
    }
}
