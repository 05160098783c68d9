using System.Collections.Concurrent;

/// <summary>
/// What the data feed engine offers the managers and feeds it hosts: its queues, the per-ticker
/// data feed map, its message list and the handlers for quotes pushed by event-driven feeds.
/// </summary>
public interface IDataFeedHost
{
    NavigationHistory DataFeedEngineMessages { get; }

    LazyDictionary GetDataFeedMap();

    ConcurrentQueue<DownloadRequest> GetRequestQueue();

    ConcurrentQueue<EngineCommand> GetCommandQueue();

    void OnEndOfDayDataReceived(object sender, EndOfDayQuotesEventArgs e);

    void OnRealtimeQuotesReceived(object sender, RealtimeQuotesEventArgs e);

    void OnTickQuotesReceived(object sender, TickQuotesEventArgs e);
}
