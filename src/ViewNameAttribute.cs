using System;

/// <summary>
/// The name a window is looked up by (StaWindowHelper.TryGetLookupName reads it, inherited
/// attributes included).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public sealed class ViewNameAttribute : Attribute
{
    public ViewNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
