using System;

public sealed class DeferredCallback : IStringCallback
{
    readonly string _t;
    readonly Action _action;

    public DeferredCallback(Action action, string t)
    {
        _t = t;
        _action = action;
    }

    /// <summary>
    /// Runs the stored action first, then hands the stored text to the callback.
    /// </summary>
    public void Notify(Action<string> par)
    {
        _action();
        par(_t);
    }
}
