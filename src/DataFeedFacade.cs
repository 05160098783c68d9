/*
 * Wraps a data feed engine, built from a dispatcher and a user key, behind one object. It exposes
 * the engine's message and group lists, resolves ticker queries through the engine's ticker
 * manager, starts and stops the feeds, enables or disables feed groups, and queues a reload. Every
 * public member other than ClearEngineMessages and Dispose calls ThrowIfDisposed first, so using
 * them after Dispose raises ObjectDisposedException.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Engine;
using System;
using System.Windows.Threading;

public sealed class DataFeedFacade : IDisposable
{
    private bool disposed;
    private readonly DataFeedEngine Engine;

    public DataFeedFacade(Dispatcher validDispatcher, ModelKey<UserObject> getUser)
    {
        this.Engine = new DataFeedEngine(validDispatcher, getUser);
    }

    public DispatchedList<StatusMessage> DataFeedEngineMessages
    {
        get
        {
            this.ThrowIfDisposed();
            return this.Engine.DataFeedEngineMessages.GetEntries();
        }
    }

    public DispatchedList<DataFeedGroupInfo> DataFeedGroupInfos
    {
        get
        {
            this.ThrowIfDisposed();
            return this.Engine.DataFeedGroupInfos;
        }
    }

    public void ClearEngineMessages()
    {
        // Unlike the other members, this one does not check for disposal before reaching the
        // engine.
        this.Engine.DataFeedEngineMessages.ClearHistory();
    }

    public EvaluationResult<LazyProviderSet> QueryByKey(string hostName, string symbol)
    {
        this.ThrowIfDisposed();
        SubscriptionPlanner planner = this.Engine.GetTickerManager();

        // All four query methods take this same path: get the ticker manager from the engine, then
        // call the matching ResolveRequest overload.
        return planner.ResolveRequest(hostName, symbol);
    }

    public EvaluationResult<LazyProviderSet> QueryByRequest(TickerObjectId query)
    {
        this.ThrowIfDisposed();
        return this.Engine.GetTickerManager().ResolveRequest(query);
    }

    public EvaluationResult<LazyProviderSet> QueryByRequestWithOptions(TickerObjectId query, ITimeValidator validator)
    {
        this.ThrowIfDisposed();
        return this.Engine.GetTickerManager().ResolveRequest(query, validator);
    }

    public EvaluationResult<LazyProviderSet> QueryByKeyWithOptions(string hostName, string symbol, ITimeValidator validator)
    {
        this.ThrowIfDisposed();
        return this.Engine.GetTickerManager().ResolveRequest(hostName, symbol, validator);
    }

    public void InitializeDataFeeds()
    {
        this.ThrowIfDisposed();
        this.Engine.Start();
    }

    public void StopAllDataFeed()
    {
        this.ThrowIfDisposed();
        this.Engine.Stop();
    }

    public void AddDataFeed(DataFeedGroupKey group)
    {
        this.ThrowIfDisposed();
        this.Engine.EnableDataFeed(group);
    }

    public void RemoveDataFeed(DataFeedGroupKey group)
    {
        this.ThrowIfDisposed();
        this.Engine.DisableDataFeed(group);
    }

    /// <summary>
    /// Queues the update of every data feed, as the engine does when the data feeds are reloaded.
    /// </summary>
    public void Reload()
    {
        this.ThrowIfDisposed();
        // The reload does not run here. It is queued as a command on the engine's command queue.
        this.Engine.GetCommandQueue().Enqueue(EngineCommand.CreateDataFeedsUpdate());
    }

    protected void ThrowIfDisposed()
    {
        if (this.disposed)
        {
            // The exception names the runtime type of the instance.
            throw new ObjectDisposedException(this.GetType().FullName);
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose(bool disposing)
    {
        // This flag makes repeated Dispose calls harmless, so the engine is disposed at most once.
        if (!this.disposed)
        {
            // The engine is released only when disposing is true, but the object is marked
            // disposed either way.
            if (disposing && this.Engine != null)
            {
                this.Engine.Dispose();
            }
            this.disposed = true;
        }
    }
}
