/*
 * Tracks a per-thread nesting depth that using blocks raise and lower. An isolating scope starts
 * counting from zero and puts the outer depth back on Dispose.
 */
using System;

internal sealed class ThreadBoundScope : IDisposable
{
    private readonly bool _counts;
    private readonly bool _isolates;
    private readonly int _savedDepth;

    [ThreadStatic]
    private static int _depth;

    public ThreadBoundScope(bool counts = true, bool isolates = false)
    {
        _counts = counts;
        _isolates = isolates;

        if (_isolates)
        {
            _savedDepth = _depth;
            _depth = 0;
        }

        if (_counts)
        {
            _depth++;
        }
    }

    public void Dispose()
    {
        if (_counts)
        {
            _depth--;
        }

        if (_isolates)
        {
            // The restore has to come after the decrement. With depth 2, an isolating scope saves
            // 2 and counts from 0 to 1; Dispose then drops it to 0 and restores 2.
            _depth = _savedDepth;
        }
    }

    public static bool IsActive()
    {
        return _depth > 0;
    }

    public static int GetDepth()
    {
        return _depth;
    }

    public static void SetDepth(int depth)
    {
        _depth = depth;
    }
}
