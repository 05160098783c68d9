/*
 * Keeps a list behind a read/write lock, plus a second list that receives each write one write
 * later, and gives each thread whichever list matches the version it last saw in a change
 * notification. Every mutation goes through WriteCollection, which raises a version counter,
 * applies the change to the current list and keeps the same change for the trailing list. Change
 * events raised by the current list are forwarded to each subscriber on the dispatcher it
 * subscribed from, and the writing thread waits for those deliveries. Reads, snapshots and
 * enumeration all pick their list through IsCurrentThreadVersion.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

/// <inheritdoc cref="ICollection{T}" />
/// <inheritdoc cref="INotifyCollectionChanged" />
/// <inheritdoc cref="INotifyPropertyChanged" />
/// <inheritdoc cref="IDisposable" />
/// <summary>
/// A typesafe mutable threadsafe notifying collection.
/// </summary>
/// <typeparam name="T">The type of elements in this collection.</typeparam>
/// <remarks>
/// This thread safe collection aims for avoiding deadlocks.<br/>
/// It supports iteration even during modifications.
/// </remarks>
public abstract class SnapshotCollectionBase<T> : INotifyCollectionChanged, INotifyPropertyChanged,
    IEnumerable<T>, IDisposable
{
    private bool disposed;
    private readonly ReadWriteLockManager lockManager = new ReadWriteLockManager();
    /// <summary>
    /// Per-thread record of the version current when a handler last ran on that thread; it stays
    /// null on threads that never ran one.
    /// </summary>
    private readonly ThreadLocal<int?> threadVersion = new ThreadLocal<int?>();

    /// <summary>
    /// Raised by one on each WriteCollection call, so after three writes it is 3.
    /// </summary>
    private int version;
    private readonly ObservableList<T> currentCollection;
    private readonly ObservableList<T> outdatedCollection;
    /// <summary>
    /// The most recent write, replayed on outdatedCollection at the start of the next write, so
    /// outdatedCollection lacks only the latest write.
    /// </summary>
    private Action<ObservableList<T>> pendingOutdatedWrite;

    /// <summary>
    /// Maps each subscriber to the dispatcher of the thread it subscribed from, or to null when
    /// that thread had none.
    /// </summary>
    private readonly ConcurrentDictionary<NotifyCollectionChangedEventHandler, Dispatcher>
        collectionChangedHandlers = new ConcurrentDictionary<NotifyCollectionChangedEventHandler, Dispatcher>();

    private readonly ConcurrentDictionary<PropertyChangedEventHandler, Dispatcher>
        propertyChangedHandlers = new ConcurrentDictionary<PropertyChangedEventHandler, Dispatcher>();

    /// <summary>
    /// Version each cached snapshot was built for; a snapshot is rebuilt only when its matching
    /// version has moved past this.
    /// </summary>
    private int currentSnapshotVersion;
    private ItemListWrapper<T> currentSnapshot;
    private int outdatedSnapshotVersion;
    private ItemListWrapper<T> outdatedSnapshot;

    private object snapshotLock = new object();

    /// <param name="collection"></param>
    protected SnapshotCollectionBase(IEnumerable<T> collection)
    {
        currentCollection = new ObservableList<T>(collection);
        currentCollection.CollectionChanged += OnCollectionChanged;
        ((INotifyPropertyChanged)currentCollection).PropertyChanged += OnPropertyChanged;
        outdatedCollection = new ObservableList<T>();
        pendingOutdatedWrite = null;
        currentSnapshotVersion = version;
        currentSnapshot = new ItemListWrapper<T>(currentCollection);
        outdatedSnapshotVersion = version;
        outdatedSnapshot = new ItemListWrapper<T>(outdatedCollection);
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Drops the write lock before notifying, because the writer blocks in wait below; a
        // handler reading on another thread would otherwise wait on a writer that is waiting for
        // that handler.
        if (lockManager.GetLock().IsWriteLockHeld)
            lockManager.GetLock().ExitWriteLock();
        var operations = new Queue<DispatcherOperation>();
        foreach (var keyValuePair in collectionChangedHandlers)
        {
            var changed = keyValuePair.Key;
            var dispatcher = keyValuePair.Value;
            // Handlers whose dispatcher belongs to another thread are posted at DataBind priority,
            // while handlers subscribed from this thread or from a thread without a dispatcher run
            // inline.
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                var operation = dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                    (Action) (() =>
                    {
                        // Marks the handler's thread as having seen this version, so reads made
                        // during the handler use currentCollection.
                        threadVersion.Value = version;
                        changed.Invoke(this, e);
                    }));
                operations.Enqueue(operation);
            }
            else
            {
                threadVersion.Value = version;
                changed.Invoke(this, e);
            }
        }

        // Blocks the writing thread until each posted handler has finished or been aborted.
        wait(operations);
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Same forwarding as OnCollectionChanged, for property change notifications of
        // currentCollection.
        if (lockManager.GetLock().IsWriteLockHeld)
            lockManager.GetLock().ExitWriteLock();
        var operations = new Queue<DispatcherOperation>();
        foreach (var keyValuePair in propertyChangedHandlers)
        {
            var changed = keyValuePair.Key;
            var dispatcher = keyValuePair.Value;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                var operation = dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                    (Action) (() =>
                    {
                        threadVersion.Value = version;
                        changed.Invoke(this, e);
                    }));
                operations.Enqueue(operation);
            }
            else
            {
                threadVersion.Value = version;
                changed.Invoke(this, e);
            }
        }

        wait(operations);
    }

    private static void wait(Queue<DispatcherOperation> operations)
    {
        // Only operations still pending are waited on; completed or aborted ones are skipped.
        while (operations.Count > 0)
        {
            var operation = operations.Dequeue();
            if (operation.Status != DispatcherOperationStatus.Aborted
                && operation.Status != DispatcherOperationStatus.Completed)
                operation.Wait();
        }
    }

    /// <remarks>
    /// This method shall be used in threadsafe read-only operations;<br/>
    /// supports reentrancy;<br/>
    /// is always valid;<br/>
    /// can be executed parallel.
    /// </remarks>
    protected void ReadCollection(Action<ObservableList<T>> action) => ReadCollection<object>(collection =>
        {
            action(collection);
            return null;
        });

    /// <remarks>
    /// This method shall be used in threadsafe read-only operations;<br/>
    /// supports reentrancy;<br/>
    /// is always valid;<br/>
    /// can be executed parallel.
    /// </remarks>
    protected TResult ReadCollection<TResult>(Func<ObservableList<T>, TResult> func)
    {
        ThrowIfDisposed();
        using (lockManager.EnterReadScope())
        {
            // A thread whose recorded version is older than version gets outdatedCollection, the
            // state before the latest write.
            if (IsCurrentThreadVersion())
                return func(currentCollection);
            return func(outdatedCollection);
        }
    }

    /// <remarks>
    /// This method shall be used in threadsafe mutating operations;<br/>
    /// supports reentrancy;<br/>
    /// can not be executed parallel.
    /// </remarks>
    protected void WriteCollection(Action<ObservableList<T>> action) => WriteCollection<object>(collection =>
        {
            action(collection);
            return null;
        });

    /// <remarks>
    /// This method shall be used in threadsafe mutating operations;<br/>
    /// supports reentrancy;<br/>
    /// can not be executed parallel.
    /// </remarks>
    protected TResult WriteCollection<TResult>(Func<ObservableList<T>, TResult> func)
    {
        ThrowIfDisposed();
        using (lockManager.EnterUpgradeableScope())
        using (lockManager.EnterWriteScope())
        {
            // Brings outdatedCollection up to the previous write before the new one is stored; the
            // replayed func's result is discarded.
            if (pendingOutdatedWrite != null)
                pendingOutdatedWrite(outdatedCollection);
            // func runs twice, now on currentCollection and at the next write on
            // outdatedCollection, so it must make the same change on either list.
            pendingOutdatedWrite = collection => func(collection);
            version += 1;
            // Mutating currentCollection raises its change events, which reach OnCollectionChanged
            // and OnPropertyChanged before this returns.
            return func(currentCollection);
        }
    }

    /// <remarks>
    /// This member shall be accessed in threadsafe read-only operations.
    /// </remarks>
    public ReadOnlyCollectionBase<T> BaseCollectionSnapshot
    {
        get
        {
            ThrowIfDisposed();
            using (lockManager.EnterReadScope())
            {
                lock (snapshotLock)
                {
                    // Example: with version 3 and a snapshot built at version 2, a current thread
                    // gets a new wrapper tagged 3, and later callers at version 3 reuse it.
                    if (IsCurrentThreadVersion())
                    {
                        if (version > currentSnapshotVersion)
                        {
                            currentSnapshot = new ItemListWrapper<T>(currentCollection);
                            currentSnapshotVersion = version;
                        }
                        return currentSnapshot;
                    }
                    // The trailing list stands one write behind, so its snapshot is tagged version
                    // - 1, kept at 0 before any write.
                    var threadOutdatedVersion = version > 0 ? version - 1 : version;
                    if (threadOutdatedVersion > outdatedSnapshotVersion)
                    {
                        outdatedSnapshot = new ItemListWrapper<T>(outdatedCollection);
                        outdatedSnapshotVersion = threadOutdatedVersion;
                    }
                    return outdatedSnapshot;
                }
            }
        }
    }

    private bool IsCurrentThreadVersion()
    {
        // A thread that never ran a handler counts as current.
        if (!threadVersion.Value.HasValue)
            return true;
        return threadVersion.Value.Value == version;
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add
        {
            ThrowIfDisposed();
            // Captures the subscribing thread's dispatcher so notifications return to that thread;
            // TryAdd ignores a second subscription of the same delegate.
            collectionChangedHandlers.TryAdd(value, Dispatcher.FromThread(Thread.CurrentThread));
        }
        remove
        {
            ThrowIfDisposed();
            // Removing a delegate that was never added does nothing.
            collectionChangedHandlers.TryRemove(value, out var _);
        }
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            ThrowIfDisposed();
            propertyChangedHandlers.TryAdd(value, Dispatcher.FromThread(Thread.CurrentThread));
        }
        remove
        {
            ThrowIfDisposed();
            propertyChangedHandlers.TryRemove(value, out var _);
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        ThrowIfDisposed();
        // Enumerates the snapshot chosen for the calling thread's version rather than the live
        // list.
        return BaseCollectionSnapshot.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        ThrowIfDisposed();
        return GetEnumerator();
    }

    /// <exception cref="ObjectDisposedException">
    /// The instance was already disposed of.
    /// </exception>
    protected virtual void ThrowIfDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException(GetType().FullName);
    }

    /// <inheritdoc cref="IDisposable" />
    /// <remarks>
    /// Releases the lock used by this instance.
    /// </remarks>
    public void Dispose()
    {
        // Passes true so the lock manager is disposed as well.
        Dispose9(true);
        // ReSharper disable once GCSuppressFinalizeForTypeWithoutDestructor
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc cref="IDisposable" />
    /// <remarks>
    /// Releases the lock used by this instance.
    /// </remarks>
    protected virtual void Dispose9(bool disposing)
    {
        // A second call does nothing; after the first, every member that calls ThrowIfDisposed
        // throws ObjectDisposedException.
        if (!disposed)
        {
            // The lock manager is disposed only when disposing is true.
            if (disposing)
                lockManager.Dispose();
            disposed = true;
        }
    }
}
