using System;

/// <summary>
/// Shared do-nothing handler for places that need a listener but want no reaction.
/// </summary>
internal sealed class NullListener : IStateTransitionHandler, IErrorReporter
{
    /// <summary>
    /// Holds no state, so one instance serves every caller.
    /// </summary>
    private static readonly NullListener instance = new NullListener();

    public static NullListener GetInstance()
    {
        return instance;
    }

    public void OnEnter(ReleaseInfo b, ReleaseInfo a)
    {
    }

    public void OnLeave(ReleaseInfo b, ReleaseInfo a)
    {
    }

    public void OnFailed(Exception c, ReleaseInfo b, ReleaseInfo a)
    {
    }

    public void OnEnterWith(ReleaseInfo b, ChangeEventArgs a)
    {
    }

    public void OnLeaveWith(ReleaseInfo b, ChangeEventArgs a)
    {
    }

    public void OnFailedWith(Exception c, ReleaseInfo b, ChangeEventArgs a)
    {
    }

    public void OnError(string message)
    {
    }

    public void OnMessage(string message)
    {
    }
}
