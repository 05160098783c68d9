/*
 * Wraps one ReaderWriterLockSlim and hands out disposable scopes for using blocks; each scope
 * takes a read, write or upgradeable read lock when created and releases it on Dispose. Disposing
 * the manager also disposes the lock, after which every Enter call throws ObjectDisposedException.
 */
using System;
using System.Threading;

public sealed class ReadWriteLockManager : IDisposable {
  private bool disposed;
  private readonly ReaderWriterLockSlim lockSlim;

  public ReadWriteLockManager() {
    // The default constructor uses LockRecursionPolicy.NoRecursion, so re-entering a lock the
    // thread already holds, such as a read scope inside a read scope, throws
    // LockRecursionException.
    lockSlim = new ReaderWriterLockSlim();
  }

  public ReaderWriterLockSlim GetLock() => lockSlim;

  public IDisposable EnterReadScope() {
    ensureNotDisposed();

    return new ReadLockScope(GetLock());
  }

  public IDisposable EnterWriteScope() {
    ensureNotDisposed();

    return new WriteLockScope(GetLock());
  }

  public IDisposable EnterUpgradeableScope() {
    ensureNotDisposed();

    return new UpgradeableLockScope(GetLock());
  }

  private void ensureNotDisposed() {
    if (disposed) {
      throw new ObjectDisposedException(GetType().FullName);
    }
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The disposed flag turns every call after the first into a no-op.
  /// </summary>
  private void Dispose(bool disposing) {
    if (!disposed) {
      if (disposing) {
        GetLock().Dispose();
      }

      disposed = true;
    }
  }

  private struct ReadLockScope : IDisposable {
    private readonly ReaderWriterLockSlim lockSlim;

    public ReadLockScope(ReaderWriterLockSlim lockSlim) {
      this.lockSlim = lockSlim;
      this.lockSlim.EnterReadLock();
    }

    /// <summary>
    /// The held check makes a second Dispose a no-op; it is per thread, so disposing on a thread
    /// other than the one that entered releases nothing.
    /// </summary>
    public void Dispose() {
      if (lockSlim.IsReadLockHeld) {
        lockSlim.ExitReadLock();
      }
    }
  }

  private struct UpgradeableLockScope : IDisposable {
    private readonly ReaderWriterLockSlim lockSlim;

    public UpgradeableLockScope(ReaderWriterLockSlim lockSlim) {
      this.lockSlim = lockSlim;
      this.lockSlim.EnterUpgradeableReadLock();
    }

    public void Dispose() {
      if (lockSlim.IsUpgradeableReadLockHeld) {
        lockSlim.ExitUpgradeableReadLock();
      }
    }
  }

  private struct WriteLockScope : IDisposable {
    private readonly ReaderWriterLockSlim lockSlim;

    public WriteLockScope(ReaderWriterLockSlim lockSlim) {
      this.lockSlim = lockSlim;
      this.lockSlim.EnterWriteLock();
    }

    public void Dispose() {
      if (lockSlim.IsWriteLockHeld) {
        lockSlim.ExitWriteLock();
      }
    }
  }
}
