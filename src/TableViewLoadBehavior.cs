/*
 * Weak event manager that forwards each attached TableView's Loaded event to its listeners,
 * subscribing on attach and unsubscribing on detach.
 */
using DevExpress.Xpf.Grid;
using System.Windows;

public sealed class TableViewLoadBehavior : TypedWeakEventManager<TableViewLoadBehavior, TableView>
{
    protected override void OnSourceAttached(TableView instance)
    {
        instance.Loaded += DeliverEvent;
    }

    protected override void OnSourceDetached(TableView instance)
    {
        instance.Loaded -= DeliverEvent;
    }
}
