/// <summary>
/// Holds a plain field reference to an item, which SetItem can replace; TryGetItem always yields it
/// and returns true. The hash code comes from the item. Equals matches any
/// IReferenceHolder&lt;T&gt; with the same hash code whose item equals this item.
/// </summary>
public sealed class WeakItemReference<T> : IReferenceHolder<T> where T : class
{
    private T item;

    public WeakItemReference(T item)
    {
        this.item = item;
    }

    public void SetItem(T value)
    {
        item = value;
    }

    public bool TryGetItem(out T value)
    {
        value = item;
        return true;
    }

    public override int GetHashCode()
    {
        return item.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(obj, this))
        {
            return true;
        }

        if (obj == null)
        {
            return false;
        }

        if (GetHashCode() == obj.GetHashCode() && obj is IReferenceHolder<T> holder)
        {
            T other;
            return holder.TryGetItem(out other) && item.Equals(other);
        }

        return false;
    }
}
