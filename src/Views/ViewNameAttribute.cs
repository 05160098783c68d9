using System;

/// <summary>
/// Names a window class; the name is the one StaWindowHelper.TryGetLookupName finds and the
/// window logs its lifecycle under.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class ViewNameAttribute : Attribute
{
    public ViewNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

/// <summary>
/// The dialogs' name for a window's lookup name: the same name as <see cref="ViewNameAttribute"/>.
/// </summary>
public sealed class DialogKeyAttribute : ViewNameAttribute
{
    public DialogKeyAttribute(string name) : base(name)
    {
    }
}
