/*
 * Error reporter told when a move between ReleaseInfo values is entered, left or fails, given
 * either the next ReleaseInfo or a ChangeEventArgs.
 */
using System;

internal interface IStateTransitionHandler : IErrorReporter
{
    void OnEnter(ReleaseInfo current, ReleaseInfo next);

    void OnLeave(ReleaseInfo current, ReleaseInfo next);

    void OnFailed(Exception exception, ReleaseInfo current, ReleaseInfo next);

    void OnEnterWith(ReleaseInfo current, ChangeEventArgs args);

    void OnLeaveWith(ReleaseInfo current, ChangeEventArgs args);

    void OnFailedWith(Exception exception, ReleaseInfo current, ChangeEventArgs args);
}
