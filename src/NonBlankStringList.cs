/*
 * Keeps an ordered list of strings with null, empty and whitespace-only entries dropped, and
 * caches their joined text until the list changes. For example, the items "a", " ", null and "b"
 * keep only "a" and "b".
 */
using System.Collections.Generic;
using System.Linq;

public sealed class NonBlankStringList
{
    /// <summary>
    /// An empty instance; Empty returns a new list on each call, so TryAdd on one does not change
    /// what later callers of Empty see.
    /// </summary>
    private static readonly NonBlankStringList EmptyList = new NonBlankStringList();

    private readonly List<string> _items;

    private string _joined;

    public NonBlankStringList(params string[] items)
    {
        _items = CollectionExtensions.AsReusable(
            items.Where(item => !string.IsNullOrWhiteSpace(item)));
    }

    public NonBlankStringList(NonBlankStringList other, params string[] items)
    {
        // The other list's items are already non-blank, so only the new items are filtered.
        _items = CollectionExtensions.AsReusable(
            other.GetItems().Concat(
                items.Where(item => !string.IsNullOrWhiteSpace(item))));
    }

    public static NonBlankStringList Empty()
    {
        return new NonBlankStringList();
    }

    public IReadOnlyList<string> GetItems()
    {
        return _items;
    }

    public string Join()
    {
        if (_joined == null)
        {
            _joined = string.Join(StringResolver.GetString(-997478917), _items);
        }

        return _joined;
    }

    public bool TryAdd(string item)
    {
        if (!string.IsNullOrWhiteSpace(item))
        {
            _items.Add(item);
            // Clearing the cached text makes the next Join rebuild it; without this, Join would
            // return text that is missing the new item.
            _joined = null;
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return Join();
    }
}
