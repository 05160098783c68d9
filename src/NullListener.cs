/*
 * Supplies one shared listener for both state-transition and error notifications whose handlers
 * all do nothing, so events sent to it are discarded.
 */
using System;

internal sealed class NullListener : IStateTransitionHandler, IErrorReporter
{
    /// <summary>
    /// Created once when the type initializes; GetInstance returns this same object on every call.
    /// </summary>
    private static readonly NullListener instance = new NullListener();

    public static NullListener GetInstance()
    {
        return instance;
    }

    public void OnEnter(ReleaseInfo current, ReleaseInfo next)
    {
    }

    public void OnLeave(ReleaseInfo current, ReleaseInfo next)
    {
    }

    public void OnFailed(Exception exception, ReleaseInfo current, ReleaseInfo next)
    {
    }

    public void OnEnterWith(ReleaseInfo current, ChangeEventArgs args)
    {
    }

    public void OnLeaveWith(ReleaseInfo current, ChangeEventArgs args)
    {
    }

    public void OnFailedWith(Exception exception, ReleaseInfo current, ChangeEventArgs args)
    {
    }

    public void OnError(string message)
    {
    }

    public void OnMessage(string message)
    {
    }
}
