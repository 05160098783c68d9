/*
 * Wraps one action and runs it each time InvokeCallback is called, skipping the call while the
 * suppression flag is set.
 */
using System;

internal sealed class CallbackGuard
{
    private bool _isSuppressed;
    private readonly Action _callback;

    public CallbackGuard(Action callback)
    {
        _isSuppressed = false;
        _callback = callback;
    }

    public void InvokeCallback()
    {
        if (_isSuppressed)
            return;

        _callback.Invoke();
    }
}
