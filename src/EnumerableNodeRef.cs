/*
 * Pairs a reference to an enumerable with a cached EnumerablePropertyNode. A caller can pass its
 * own reference holder, or pass the enumerable, which is wrapped in a WeakHolder. The cached node
 * is null until SetState is called.
 */
using System.Collections;

public sealed class EnumerableNodeRef
{
    readonly IReferenceHolder<IEnumerable> reference;
    EnumerablePropertyNode state;

    public EnumerableNodeRef(IReferenceHolder<IEnumerable> reference)
    {
        this.reference = reference;
    }

    public EnumerableNodeRef(IEnumerable enumerable)
    {
        this.reference = new WeakHolder<IEnumerable>(enumerable);
    }

    public IReferenceHolder<IEnumerable> GetReference() => reference;

    public EnumerablePropertyNode GetState() => state;

    /// <summary>
    /// Null clears the cached node; no check is made.
    /// </summary>
    public void SetState(EnumerablePropertyNode item)
    {
        state = item;
    }
}
