using System;

public sealed class ConditionalAction : IStringCallback
{
    private readonly Func<bool> ExecutableFunc;
    private readonly string StatusMessage;

    public ConditionalAction(Func<bool> executableFunc, string statusMessage)
    {
        StatusMessage = statusMessage;
        ExecutableFunc = executableFunc;
    }

    /// <summary>
    /// The action runs only when the condition holds at call time, and it receives the stored
    /// status message.
    /// </summary>
    public void Notify(Action<string> action)
    {
        if (ExecutableFunc.Invoke())
            action(StatusMessage);
    }
}
