/*
 * Hands out sequential integer keys from a static counter incremented atomically; the first key is
 * 1.
 */
using System.Threading;
using PortfolioManager.Util;

public sealed class UniqueKey : TypeSafeIntKeyBase
{
    private static int _lastValue;

    private UniqueKey(int key)
        : base(key)
    {
    }

    public static UniqueKey Create() => 
        new UniqueKey(Interlocked.Increment(ref _lastValue));   // thread safety is guaranteed
}
