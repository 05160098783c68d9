using System.Collections;

public sealed class DataSourceHolder
{
    readonly IReferenceHolder<IEnumerable> objectsView;
    EnumerablePropertyNode selectedItem;

    public DataSourceHolder(IReferenceHolder<IEnumerable> objectsView)
    {
        this.objectsView = objectsView;
    }

    /// <summary>
    /// A plain sequence is wrapped in a WeakHolder, so this holder alone does not keep the sequence
    /// alive.
    /// </summary>
    public DataSourceHolder(IEnumerable objectsView)
    {
        this.objectsView = new WeakHolder<IEnumerable>(objectsView);
    }

    public IReferenceHolder<IEnumerable> GetSource() => objectsView;

    public EnumerablePropertyNode GetSelectedItem() => selectedItem;

    /// <summary>
    /// Null clears the selection; no check is made.
    /// </summary>
    public void SetSelectedItem(EnumerablePropertyNode item)
    {
        selectedItem = item;
    }
}
