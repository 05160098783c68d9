/*
 * Wraps a system-wide named mutex so that only one holder at a time owns a lock keyed by a tag;
 * construct it, call TryAcquire, then dispose it to give up ownership.
 */
using System;
using System.Threading;

internal sealed class SingleInstanceLock : IDisposable
{
    private bool _disposed;
    private bool _isOwned;
    private readonly Mutex _cleanupMutex;

    [System.Security.SecurityCritical]
    public SingleInstanceLock(string progressDialogTag)
    {
        // Every process that passes the same tag opens the same mutex.
        var mutexName = StringResolver.GetString(-997649871) + progressDialogTag;
        // Granting the world SID full control lets processes running under other accounts open and
        // wait on this mutex.
        var securityRule = new System.Security.AccessControl.MutexAccessRule(
            new System.Security.Principal.SecurityIdentifier(
                System.Security.Principal.WellKnownSidType.WorldSid, null),
            System.Security.AccessControl.MutexRights.FullControl,
            System.Security.AccessControl.AccessControlType.Allow);

        var securitySettings = new System.Security.AccessControl.MutexSecurity();
        securitySettings.AddAccessRule(securityRule);

        bool mutexWasCreated = false;
        _cleanupMutex = new Mutex(false, mutexName, out mutexWasCreated, securitySettings);
        _isOwned = false;
    }

    public bool TryAcquire(TimeSpan timeout)
    {
        try
        {
            _isOwned = _cleanupMutex.WaitOne(timeout, false);
        }
        catch (AbandonedMutexException)
        {
            // When the previous owner exits without releasing the mutex, ownership still passes to
            // this thread, so the abandoned case counts as acquired.
            _isOwned = true;
        }

        return _isOwned;
    }

    public void Dispose()
    {
        if (!_disposed)
        {
            if (_isOwned)
            {
                // ReleaseMutex must run on the same thread that acquired the mutex.
                _cleanupMutex.ReleaseMutex();
            }

            _cleanupMutex.Dispose();
            _disposed = true;
        }
    }
}
