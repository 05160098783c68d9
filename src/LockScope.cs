using System;
using System.Threading;

/// <summary>
/// Locks on the LockScope instance itself, so every caller sharing one instance is serialized.
/// </summary>
public sealed class LockScope
{
    /// <summary>
    /// Blocks until the lock is held; the caller must dispose the result to release it.
    /// </summary>
    public System.IDisposable AcquireLock()
    {
        return new LockScope.MonitorLock(this);
    }

    /// <summary>
    /// Performs the critical section task in a thread safe manner if the lock can be taken without waiting
    /// </summary>
    /// <param name="task">The task to perform in a critical section</param>
    /// <returns>True if the task was executed else false</returns>
    public bool TryRunLocked(Action task)
    {
        bool lockTaken = default;
        // The task runs inside the constructor while the lock is held; disposal releases it, or
        // the constructor does if the task throws.
        using (LockScope.TryMonitorLock tryLock = new LockScope.TryMonitorLock(this, task))
        {
            lockTaken = tryLock.GetLockTaken();
        }

        return lockTaken;
    }

    private struct MonitorLock : System.IDisposable
    {
        private readonly object syncRoot;

        private bool lockTaken;

        public MonitorLock(object syncRoot)
        {
            this.syncRoot = syncRoot;
            lockTaken = false;
            // Taking the lock through the ref flag means Dispose exits only when entry really
            // succeeded.
            Monitor.Enter(syncRoot, ref lockTaken);
        }

        public void Dispose()
        {
            if (lockTaken)
            {
                Monitor.Exit(syncRoot);
            }
        }
    }

    private struct TryMonitorLock : System.IDisposable
    {
        private readonly object syncRoot;

        private bool lockTaken;

        public TryMonitorLock(object syncRoot, Action task)
        {
            this.syncRoot = syncRoot;
            lockTaken = false;
            // Returns at once without waiting; when the lock is busy the task is skipped and false
            // comes back.
            Monitor.TryEnter(syncRoot, ref lockTaken);
            if (lockTaken)
            {
                try
                {
                    task.Invoke();
                }
                catch
                {
                    lockTaken = false;
                    Monitor.Exit(syncRoot);
                    throw;
                }
            }
        }

        public bool GetLockTaken()
        {
            return lockTaken;
        }

        public void Dispose()
        {
            if (lockTaken)
            {
                Monitor.Exit(syncRoot);
            }
        }
    }
}
