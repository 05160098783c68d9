using System;

public sealed class CompletionNotifier : IStringCallback
{
    private readonly Action setStartingPoint;

    public CompletionNotifier(Action setStartingPoint)
    {
        this.setStartingPoint = setStartingPoint;
    }

    /// <summary>
    /// The continuation is ignored; only the stored action runs.
    /// </summary>
    public void Notify(Action<string> continuationFunction)
    {
        setStartingPoint.Invoke();
    }
}
