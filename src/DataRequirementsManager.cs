using System;
using System.Collections.Generic;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Keeps what the engine holds of each ticker in step with what the trades and tickers now
/// require: after a change the quotes held in memory are dropped, so the quote caches reload them
/// from the quote files and report their coverage anew.
/// </summary>
public sealed class DataRequirementsManager : UserViewModelBase, IDisposable
{
    private bool isDisposed;

    public DataRequirementsManager(ModelKey<UserObject> userKey, Dispatcher dispatcher, IDataFeedHost host)
        : base(host, userKey, dispatcher)
    {
    }

    public void SuspendUpdates()
    {
        ThrowIfDisposed();
        // The manager does no work between engine commands, so there is nothing to hold back.
    }

    public void ResumeUpdates()
    {
        ThrowIfDisposed();
    }

    /// <summary>
    /// Trims the quotes held for every ticker back to the number each cache is asked to keep.
    /// </summary>
    public void ClearTickerInfosAndDownloadedDataRecords()
    {
        ThrowIfDisposed();
        foreach (KeyValuePair<TickerObjectId, ClientContext> pair in GetHost().GetDataFeedMap())
        {
            pair.Value.GetChannel().GetEndOfDayQuotes().TrimCache();
            pair.Value.GetChannel().GetRealtimeQuotes().TrimCache();
            pair.Value.GetChannel().GetTickQuotes().TrimCache();
        }
    }

    /// <summary>
    /// Drops the end-of-day, realtime and tick quotes held for every ticker.
    /// </summary>
    public void ClearAllDownloadedPriceRecords()
    {
        ThrowIfDisposed();
        foreach (KeyValuePair<TickerObjectId, ClientContext> pair in GetHost().GetDataFeedMap())
        {
            pair.Value.GetChannel().GetEndOfDayQuotes().Refresh();
            pair.Value.GetChannel().GetRealtimeQuotes().Refresh();
            pair.Value.GetChannel().GetTickQuotes().Refresh();
        }
    }

    private void ThrowIfDisposed()
    {
        if (isDisposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose()
    {
        isDisposed = true;
    }
}
