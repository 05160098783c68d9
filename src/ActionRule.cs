using System;

/// <summary>
/// A summary rule for objects of type T: its name and label/value items, and the action that shows
/// an object with them.
/// </summary>
public sealed class ActionRule<T> : BindingDescriptor
{
    private readonly Action<ActionRule<T>, T> m_Action;

    public ActionRule(string name, ILabelValue[] items, Action<ActionRule<T>, T> action)
        : base(typeof(T), name, items)
    {
        m_Action = action;
    }

    public override void Bind(object target)
    {
        m_Action(this, (T)target);
    }
}
