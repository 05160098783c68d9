/*
 * Runs the stored action first, then hands the stored property name to the callback given to
 * Notify.
 */
using System;

public sealed class DeferredCallback : IStringCallback
{
    readonly string _propertyName;
    readonly Action _action;

    public DeferredCallback(Action action, string propertyName)
    {
        _propertyName = propertyName;
        _action = action;
    }

    public void Notify(Action<string> callback)
    {
        _action();
        callback(_propertyName);
    }
}
