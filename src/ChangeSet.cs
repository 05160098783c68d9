/// <summary>
/// Holds a fixed description plus a string-keyed dictionary of property changes; the getter returns
/// the same dictionary instance, so callers add and read entries through it directly.
/// </summary>
public sealed class ChangeSet
{
    private readonly string description;

    private readonly System.Collections.Generic.Dictionary<string, object> propertyChanges = new System.Collections.Generic.Dictionary<string, object>();

    public ChangeSet(string description)
    {
        this.description = description;
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public System.Collections.Generic.Dictionary<string, object> PropertyChanges
    {
        get
        {
            return propertyChanges;
        }
    }
}
