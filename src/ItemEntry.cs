using System.Collections.Generic;

public sealed class ItemEntry
{
    private int duplicateCount;
    private readonly Dictionary<string, PropertyLink> propertyLinks;
    private readonly Dictionary<string, EnumerablePropertyLink> enumerableLinks;

    public ItemEntry()
    {
        SetDuplicateCount(0);
        propertyLinks = new Dictionary<string, PropertyLink>();
        enumerableLinks = new Dictionary<string, EnumerablePropertyLink>();
    }

    public int GetDuplicateCount()
    {
        return duplicateCount;
    }

    public void SetDuplicateCount(int value)
    {
        duplicateCount = value;
    }

    public Dictionary<string, PropertyLink> GetPropertyLinks()
    {
        return propertyLinks;
    }

    public Dictionary<string, EnumerablePropertyLink> GetEnumerableLinks()
    {
        return enumerableLinks;
    }
}
