/*
 * Pairs a read-only item list with a tag value; both are stored as given, with no null checks and
 * no copy of the list.
 */
using System.Collections.Generic;

public sealed class TaggedList<TItem, TTag>
{
    private readonly TTag tag;
    private readonly IReadOnlyList<TItem> items;

    public IReadOnlyList<TItem> GetItems()
    {
        return this.items;
    }

    public TTag GetTag()
    {
        return this.tag;
    }

    public TaggedList(IReadOnlyList<TItem> items, TTag tag)
    {
        this.tag = tag;
        this.items = items;
    }
}
