using System;
using System.Threading;

/// <summary>
/// Thread-safe flag that can be set and reset atomically.
/// </summary>
public sealed class OneShotFlag
{
    private int _value;

    /// <summary>
    /// A true initial value starts the flag at 1 and false starts it at 0.
    /// </summary>
    public OneShotFlag(bool initialValue)
    {
        _value = Convert.ToInt32(initialValue);
    }

    public bool IsSet()
    {
        return _value == 1;
    }

    /// <summary>
    /// This returns true only for the caller that changes the flag from 0 to 1. Concurrent callers
    /// after it get false.
    /// </summary>
    public bool TrySet()
    {
        return Interlocked.CompareExchange(ref _value, 1, 0) == 0;
    }

    /// <summary>
    /// This returns true only when the flag was set and this call cleared it.
    /// </summary>
    public bool TryReset()
    {
        return Interlocked.CompareExchange(ref _value, 0, 1) == 1;
    }
}
