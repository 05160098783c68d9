/*
 * Wraps a SortableBindingList as a read-only collection and re-raises its list, item, collection
 * and property change notifications with this wrapper as the sender. Binding code therefore sees
 * the view, not the source, as the origin of every change. Sort, search and index requests go
 * straight to the wrapped list. Adding and removing items are refused, while editing is reported
 * as allowed. The constructor subscribes to all four source notifications and never removes them,
 * so the source list holds references to this wrapper for as long as the source lives.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

/// <summary>
///   Read-only view on a sortable list that forwards its change notifications.
/// </summary>
public sealed class BindableList<T> : ReadOnlyCollection<T>, IBindingList, ISettingChangeNotifier, INotifyCollectionChanged, INotifyPropertyChanged
{
  /// <summary>
  /// This is the same instance passed to the base ReadOnlyCollection, so reads and forwarded
  /// notifications both come from one list.
  /// </summary>
  private readonly SortableBindingList<T> list;

  public BindableList(SortableBindingList<T> list)
    : base(list)
  {
    this.list = list;
    // The original sender is dropped and replaced with this wrapper; the event arguments pass
    // through unchanged.
    this.list.ListChanged += (sender, e) => OnListChanged(this, e);
    // Item changes are registered through the source's AddItemChanged method rather than an event,
    // and are re-raised through this wrapper's private ItemChanged.
    this.list.AddItemChanged(OnSourceItemChanged);
    this.list.CollectionChanged += (sender, e) => OnCollectionChanged(this, e);
    this.list.PropertyChanged += OnSourcePropertyChanged;
  }

  /// <summary>
  /// Edit is reported as allowed even though the collection is read-only; only AllowNew and
  /// AllowRemove are false.
  /// </summary>
  bool IBindingList.AllowEdit
  {
    get { return true; }
  }

  bool IBindingList.AllowNew
  {
    get { return false; }
  }

  bool IBindingList.AllowRemove
  {
    get { return false; }
  }

  bool IBindingList.IsSorted
  {
    get { return list.IsSorted; }
  }

  ListSortDirection IBindingList.SortDirection
  {
    get { return list.SortDirection; }
  }

  PropertyDescriptor IBindingList.SortProperty
  {
    get { return list.SortProperty; }
  }

  bool IBindingList.SupportsChangeNotification
  {
    get { return list.SupportsChangeNotification; }
  }

  bool IBindingList.SupportsSearching
  {
    get { return list.SupportsSearching; }
  }

  bool IBindingList.SupportsSorting
  {
    get { return list.SupportsSorting; }
  }

  void IBindingList.AddIndex(PropertyDescriptor property)
  {
    ((IBindingList)list).AddIndex(property);
  }

  /// <summary>
  /// This matches AllowNew returning false; any caller that ignores that flag gets this exception.
  /// </summary>
  object IBindingList.AddNew()
  {
    throw new NotSupportedException();
  }

  /// <summary>
  /// The sort is applied to the wrapped list itself, so every view over that list sees the new
  /// order.
  /// </summary>
  void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
  {
    list.Sort(property, direction);
  }

  int IBindingList.Find(PropertyDescriptor property, object key)
  {
    return list.Find(property, key);
  }

  void IBindingList.RemoveIndex(PropertyDescriptor property)
  {
    ((IBindingList)list).RemoveIndex(property);
  }

  void IBindingList.RemoveSort()
  {
    list.ClearSort();
  }

  public event ListChangedEventHandler ListChanged;

  private void OnListChanged(object sender, ListChangedEventArgs e)
  {
    // Copying the delegate to a local before the null check means an unsubscribe between the check
    // and the call cannot make the call hit null.
    ListChangedEventHandler handler = ListChanged;
    if (handler != null)
    {
      handler(sender, e);
    }
  }

  /// <summary>
  /// This event is reachable only through AddItemChanged and RemoveItemChanged, the same
  /// registration shape the constructor uses on the source list.
  /// </summary>
  private event SettingChangedHandler ItemChanged;

  public void AddItemChanged(SettingChangedHandler handler)
  {
    ItemChanged += handler;
  }

  public void RemoveItemChanged(SettingChangedHandler handler)
  {
    ItemChanged -= handler;
  }

  private void OnItemChanged(object sender, ObjectListChangedEventArgs e)
  {
    SettingChangedHandler handler = ItemChanged;
    if (handler != null)
    {
      handler(sender, e);
    }
  }

  public event NotifyCollectionChangedEventHandler CollectionChanged;

  private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    NotifyCollectionChangedEventHandler handler = CollectionChanged;
    if (handler != null)
    {
      handler(sender, e);
    }
  }

  public event PropertyChangedEventHandler PropertyChanged;

  private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
  {
    PropertyChangedEventHandler handler = PropertyChanged;
    if (handler != null)
    {
      handler(sender, e);
    }
  }

  private void OnSourceItemChanged(object sender, ObjectListChangedEventArgs e)
  {
    OnItemChanged(this, e);
  }

  private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
  {
    OnPropertyChanged(this, e);
  }
}
