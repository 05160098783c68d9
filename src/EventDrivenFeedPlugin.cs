/*
 * Serves as the base for feed plugins that report problems through events. Subclasses implement
 * FetchData and call OnError or OnWarning, which invoke the handlers that callers registered
 * through the add and remove methods. Each handler list lives in a single delegate field that is
 * swapped atomically, so registration and raising can run on different threads without a lock.
 */
using System;
using System.Threading;
using PortfolioManager.DataFeed.Core.Plugin;

public abstract class EventDrivenFeedPlugin : DataFeedBase
{
    private FeedEventHandler _errorHandler;
    private FeedEventHandler _warningHandler;

    public delegate void FeedEventHandler(object sender, CodeValueEventArgs e);

    public static ExecutionMode DataFeedPluginType
    {
        get { return ExecutionMode.EventDriven; }
    }

    public abstract void FetchData(TickerObjectId tickerObjectId, InstrumentBase instrument, DateTime startDate, DateTime endDate);

    public void AddErrorHandler(FeedEventHandler handler)
    {
        FeedEventHandler current = _errorHandler;
        FeedEventHandler previous;
        do
        {
            previous = current;
            // Builds a new combined delegate rather than changing the stored one. CompareExchange
            // stores it only if the field still holds previous and returns what it found, so a
            // concurrent change makes current differ and the loop retries with the fresh value.
            var combined = (FeedEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _errorHandler, combined, previous);
        } while (current != previous);
    }

    public void RemoveErrorHandler(FeedEventHandler handler)
    {
        FeedEventHandler current = _errorHandler;
        FeedEventHandler previous;
        do
        {
            previous = current;
            // Removes the last matching registration. If the handler was never added, the list
            // stays unchanged, and removing the only handler leaves null.
            var remaining = (FeedEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _errorHandler, remaining, previous);
        } while (current != previous);
    }

    public void AddWarningHandler(FeedEventHandler handler)
    {
        FeedEventHandler current = _warningHandler;
        FeedEventHandler previous;
        do
        {
            previous = current;
            var combined = (FeedEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _warningHandler, combined, previous);
        } while (current != previous);
    }

    public void RemoveWarningHandler(FeedEventHandler handler)
    {
        FeedEventHandler current = _warningHandler;
        FeedEventHandler previous;
        do
        {
            previous = current;
            var remaining = (FeedEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _warningHandler, remaining, previous);
        } while (current != previous);
    }

    protected virtual void OnError(string message)
    {
        // Reading the field once into a local keeps a concurrent removal from nulling it between
        // the check and the call.
        var handler = _errorHandler;
        if (handler != null)
        {
            handler(this, new CodeValueEventArgs(MaxErrors, message));
        }
    }

    protected virtual void OnWarning(string message)
    {
        var handler = _warningHandler;
        if (handler != null)
        {
            handler(this, new CodeValueEventArgs(MaxErrors, message));
        }
    }
}
