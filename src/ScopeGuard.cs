/*
 * Tracks a nesting depth per thread. Each guard created with changeValue raises the depth and
 * lowers it again on Dispose, while reset saves the depth, starts from zero and restores the saved
 * value afterwards. Guards must be disposed in reverse order of creation.
 */
using System;

internal sealed class ScopeGuard : IDisposable
{
    private readonly bool _changeValue;
    private readonly bool _reset;
    private readonly int _oldValue;

    [ThreadStatic]
    private static int _value;

    public ScopeGuard(bool changeValue = true, bool reset = false)
    {
        _changeValue = changeValue;
        _reset = reset;
        if (_reset)
        {
            _oldValue = _value;
            _value = 0;
        }
        if (_changeValue)
        {
            _value++;
        }
    }

    public void Dispose()
    {
        if (_changeValue)
        {
            _value--;
        }
        if (_reset)
        {
            // Example: at depth 2, a reset guard saves 2 and leaves the depth at 1; disposing it
            // drops the depth to 0 and then restores 2.
            _value = _oldValue;
        }
    }

    public static bool IsActive() 
    {
        return _value > 0;
    }

    public static int GetDepth()
    {
        return _value;
    }

    public static void SetDepth(int value) 
    {
        _value = value;
    }

}
