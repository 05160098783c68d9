/*
 * Writes process and release transition events to a single log4net logger that the constructor
 * resolves. Enter and start events go to Info and failures go to Error, with each message built
 * from a resolved format string plus release versions and names. OnLeaveWith writes nothing, and
 * OnLeave writes a fixed message that ignores both releases.
 */
using System;
using log4net;

public sealed class ProcessLogger : IStateTransitionHandler, IErrorReporter
{
    private readonly ILog _log;

    public ProcessLogger()
    {
        _log = LogManager.GetLogger(StringResolver.GetString(-997554624));
    }

    public void OnEnterWith(ReleaseInfo release, ChangeEventArgs direction)
    {
        // A direction equal to the default ChangeEventArgs picks the first text, and any other
        // value picks the second.
        string directionText = direction == default(ChangeEventArgs)
            ? StringResolver.GetString(-997554659)
            : StringResolver.GetString(-997554643);
        _log.Info(string.Format(StringResolver.GetString(-997554675), release.Version, release.GetName(), directionText));
    }

    public void OnLeaveWith(ReleaseInfo release, ChangeEventArgs direction)
    {
    }

    public void OnFailedWith(Exception exception, ReleaseInfo release, ChangeEventArgs direction)
    {
        _log.Error(string.Format(StringResolver.GetString(-997554434), release.Version, release.GetName(), exception.Message));
    }

    public void OnEnter(ReleaseInfo from, ReleaseInfo to)
    {
        _log.Info(string.Format(StringResolver.GetString(-997554471), from.Version, from.GetName(), to.Version, to.GetName()));
    }

    public void OnLeave(ReleaseInfo from, ReleaseInfo to)
    {
        _log.Info(StringResolver.GetString(-997554509));
    }

    public void OnFailed(Exception exception, ReleaseInfo from, ReleaseInfo to)
    {
        // Only the target release goes into this message; the exception and the source release are
        // not logged.
        _log.Error(string.Format(StringResolver.GetString(-997554516), to.Version, to.GetName()));
    }

    public void OnInfo(string message)
    {
        _log.Info(message);
    }

    public void OnMessage(string message)
    {
        // The message is added after a resolved prefix, while OnInfo logs it as given.
        _log.Info(StringResolver.GetString(-997554308) + message);
    }
}
