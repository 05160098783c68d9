/*
 * Relays a data source's changed event to listeners by adding DeliverEvent as its handler on
 * attach and removing it on detach.
 */
using System;

public sealed class DataSourceChangedRelay : TypedWeakEventManager<DataSourceChangedRelay, DataSourceBase>
{
    protected override void OnSourceAttached(DataSourceBase source)
    {
        source.AddChangedHandler(new EventHandler(DeliverEvent));
    }

    protected override void OnSourceDetached(DataSourceBase source)
    {
        source.RemoveChangedHandler(new EventHandler(DeliverEvent));
    }
}
