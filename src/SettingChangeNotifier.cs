/// <summary>
/// A list that tells of changes to its items (add, remove, change) with the affected item, through
/// handlers added and removed explicitly (EventSubscriberBinding attaches them weakly).
/// </summary>
public interface ISettingChangeNotifier
{
    void AddItemChanged(SettingChangedHandler handler);

    void RemoveItemChanged(SettingChangedHandler handler);
}

public delegate void SettingChangedHandler(object sender, ObjectListChangedEventArgs e);

/// <summary>
/// An object whose change events can name another object as their sender.
/// </summary>
public interface IEventSenderOverride
{
    object EventSenderOverride { get; set; }
}

/// <summary>
/// How a SortableBindingList is sorted: not at all, by a property descriptor or by a comparison.
/// </summary>
public enum SortMode
{
    None = 0,

    PropertyDescriptor = 1,

    Comparison = 2,
}
