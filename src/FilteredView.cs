/*
 * Keeps a second SortableBindingList holding only the source items that pass a filter, updated
 * from the source's list-change events through a weak handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PortfolioManager.DatabaseModel;

public sealed class FilteredView<TLiveUpdateRecord> where TLiveUpdateRecord : ModelObjectBase
{
	private readonly SortableBindingList<TLiveUpdateRecord> _source;
	private readonly Func<TLiveUpdateRecord, bool> _filterFunc;
	private readonly SortableBindingList<TLiveUpdateRecord> _sink;
	private readonly WeakEventHandler<ObjectListChangedEventArgs> _listChangedHandler;

	public FilteredView(Func<TLiveUpdateRecord, bool> filterFunc, SortableBindingList<TLiveUpdateRecord> source)
	{
		_filterFunc = filterFunc;
		_source = source;
		_sink = new SortableBindingList<TLiveUpdateRecord>();

		// Seeds the sink with the items that pass now; later changes arrive through the handler
		// below.
		_sink.AddRange(BuildList(filterFunc, source));

		_listChangedHandler = new WeakEventHandler<ObjectListChangedEventArgs>(new EventHandler<ObjectListChangedEventArgs>((o, e) =>
		{
			if (e.ListChangedType == ListChangedType.Reset)
			{
				// A reset rebuilds the sink from scratch by refiltering the whole source.
				_sink.ResetItems(BuildList(_filterFunc, _source));
			}
			else if (e.ListChangedType == ListChangedType.ItemChanged)
			{
				var item = (TLiveUpdateRecord)e.GetItem();
				var matchesFilter = _filterFunc(item);
				// An edited item may cross the filter either way: it is removed if it stopped
				// matching, appended if it started, and left alone otherwise.
				var sinkContains = _sink.Contains(item);
				if (!matchesFilter && sinkContains)
				{
					_sink.Remove(item);
				}
				else if (matchesFilter && !sinkContains)
				{
					_sink.Add(item);
				}
			}
			else if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				var item = (TLiveUpdateRecord)e.GetItem();
				if (_filterFunc(item))
				{
					_sink.Add(item);
				}
			}
			else if (e.ListChangedType == ListChangedType.ItemDeleted)
			{
				var item = (TLiveUpdateRecord)e.GetItem();
				// The item is removed without testing the filter, since a deleted item may have
				// been in the sink.
				_sink.Remove(item);
			}
		}));

		TypedWeakEventManager<EventSubscriberBinding, ISettingChangeNotifier>.RegisterListener(source, _listChangedHandler);
	}

	private static IEnumerable<TLiveUpdateRecord> BuildList(Func<TLiveUpdateRecord, bool> filterFunc, IList<TLiveUpdateRecord> items)
	{
		return items.Where(x => filterFunc(x));
	}

	public SortableBindingList<TLiveUpdateRecord> GetFiltered()
	{
		return _sink;
	}
}
