using System;
using System.ComponentModel;

/// <summary>
/// Calls onChange for each item added to or removed from the list: with the target on add, with
/// null on delete.
/// </summary>
public sealed class ListChangeWatcher<TItem, TTarget> where TTarget : class
{
	private readonly SortableBindingList<TItem> items;
	private readonly Action<TItem, TTarget> onChange;
	private readonly TTarget target;
	private readonly WeakEventHandler<ObjectListChangedEventArgs> handler;

	public ListChangeWatcher(TTarget target, SortableBindingList<TItem> items, Action<TItem, TTarget> onChange)
	{
		this.target = target;
		this.items = items;
		this.onChange = onChange;
		// The handler is held in a field, so it lives as long as this watcher, while the list
		// keeps only a weak reference to it.
		handler = new WeakEventHandler<ObjectListChangedEventArgs>(
			new EventHandler<ObjectListChangedEventArgs>((sender, e) =>
			{
				if (e.ListChangedType == ListChangedType.ItemAdded)
				{
					// Items are read back from the list at NewIndex, so the item must already be
					// in place when the event fires.
					this.onChange(this.items[e.NewIndex], this.target);
					return;
				}
				if (e.ListChangedType == ListChangedType.ItemDeleted)
				{
					// A removed item is no longer in the list, so it is taken from the event args.
					this.onChange((TItem)e.GetItem(), default(TTarget));
				}
			}));
		TypedWeakEventManager<EventSubscriberBinding, ISettingChangeNotifier>.RegisterListener(items, handler);
	}
}
