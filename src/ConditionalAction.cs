using System;

public sealed class ConditionalAction : IStringCallback
{
    private readonly Func<bool> Condition;
    private readonly string PropertyName;

    public ConditionalAction(Func<bool> condition, string propertyName)
    {
        PropertyName = propertyName;
        Condition = condition;
    }

    /// <summary>
    /// The action runs only when the condition holds at call time, and it receives the stored
    /// property name.
    /// </summary>
    public void Notify(Action<string> callback)
    {
        if (Condition.Invoke())
            callback(PropertyName);
    }
}
