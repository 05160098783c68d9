using System;

public sealed class CompletionNotifier : IStringCallback
{
    private readonly Action action;

    public CompletionNotifier(Action action)
    {
        this.action = action;
    }

    /// <summary>
    /// The callback is ignored; only the stored action runs.
    /// </summary>
    public void Notify(Action<string> callback)
    {
        action.Invoke();
    }
}
