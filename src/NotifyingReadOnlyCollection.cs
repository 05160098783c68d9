/*
 * Exposes an ObservableList as a read-only collection that re-raises the list's collection and
 * property change events, so bindings see changes made through the list while nothing can modify
 * it through this wrapper.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

public sealed partial class NotifyingReadOnlyCollection<T> : ReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    /// <summary>
    /// Subscribing here forwards every list change from the start; the list's handlers also hold a
    /// reference to this wrapper for as long as the list keeps them.
    /// </summary>
    public NotifyingReadOnlyCollection(ObservableList<T> list)
        : base(list)
    {
        ((INotifyCollectionChanged)list).CollectionChanged += HandleCollectionChanged;
        ((INotifyPropertyChanged)list).PropertyChanged += HandlePropertyChanged;
    }

    /// <summary>
    /// Interface subscriptions are routed to the protected event, which is the one
    /// OnCollectionChanged raises; PropertyChanged below works the same way.
    /// </summary>
    event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
    {
        add { CollectionChanged += value; }
        remove { CollectionChanged -= value; }
    }

    protected event NotifyCollectionChangedEventHandler CollectionChanged;

    protected void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
        CollectionChanged?.Invoke(this, args);
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { PropertyChanged += value; }
        remove { PropertyChanged -= value; }
    }

    protected event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        PropertyChanged?.Invoke(this, args);
    }

    /// <summary>
    /// The list's event arguments pass through unchanged, but listeners receive this wrapper as
    /// sender instead of the list.
    /// </summary>
    private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        OnCollectionChanged(args);
    }

    private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        OnPropertyChanged(args);
    }
}
