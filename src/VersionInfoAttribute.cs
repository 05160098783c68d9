using System;

/// <summary>
/// Allowed only on classes, at most once each, and subclasses do not get it.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
internal sealed class VersionInfoAttribute : Attribute
{
    private long _version;
    private string _description;

    /// <summary>
    /// Tags a class with a numeric version and an optional description, which stays null when
    /// omitted.
    /// </summary>
    public VersionInfoAttribute(long version, string description = null)
    {
        Version = version;
        Description = description;
    }

    public long Version
    {
        get { return _version; }
        set { _version = value; }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }
}
