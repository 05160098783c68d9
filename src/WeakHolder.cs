/// <summary>
/// Holds its target weakly so the holder does not keep it alive; the hash is stored so it stays
/// stable after the target is collected.
/// </summary>
public sealed class WeakHolder<T> : IReferenceHolder<T> where T : class
{
    private int _hashCode;
    private readonly System.WeakReference<T> _target;

    public WeakHolder(T target)
    {
        _target = new System.WeakReference<T>(target);
        // A null target throws here, as it does in SetItem.
        _hashCode = target.GetHashCode();
    }

    public void SetItem(T target)
    {
        // Hash is updated with the target so equal holders keep equal hashes.
        _hashCode = target.GetHashCode();
        _target.SetTarget(target);
    }

    public bool TryGetItem(out T target)
    {
        return _target.TryGetTarget(out target);
    }

    public override int GetHashCode()
    {
        return _hashCode;
    }

    public override bool Equals(object other)
    {
        if (other == (object)this)
        {
            return true;
        }

        // Equal only when both targets are still alive and equal; two holders whose targets were
        // collected compare unequal, though each still equals itself.
        if (other != null && GetHashCode() == other.GetHashCode() && other is IReferenceHolder<T>)
        {
            T a, b;
            return ((IReferenceHolder<T>)other).TryGetItem(out a) && TryGetItem(out b) && ((object)b).Equals(a);
        }
        return false;
    }
}
