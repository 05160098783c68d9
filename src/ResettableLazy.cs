using System;

/// <summary>
/// A value built on first read from a version number and kept until invalidated. The owner
/// guards its data with the same lock: reads build the value under it, and the owner invalidates
/// while it holds the write lock. Invalidate() moves to the next version, Invalidate(version)
/// to the given one, Clear() back to version 0.
/// </summary>
public sealed class ResettableLazy<T> where T : class
{
    private readonly ReadWriteLockManager lockManager;
    private readonly Func<int, T> factory;
    private int version;
    private T value;

    public ResettableLazy(ReadWriteLockManager lockManager, Func<int, T> factory)
    {
        this.lockManager = lockManager;
        this.factory = factory;
    }

    public T GetValue()
    {
        using (lockManager.EnterUpgradeableScope())
        {
            if (value == null)
            {
                using (lockManager.EnterWriteScope())
                {
                    value = factory(version);
                }
            }
            return value;
        }
    }

    public void Invalidate()
    {
        Invalidate(version + 1);
    }

    public void Invalidate(int newVersion)
    {
        version = newVersion;
        value = null;
    }

    public void Clear()
    {
        Invalidate(0);
    }
}
