using System;

/// <summary>
///   Represents a single download request via the download manager
/// </summary>
public sealed class DownloadRequest
{
    /// <summary>
    /// Only the factory methods set the kind, so every instance carries the kind of the factory
    /// that made it.
    /// </summary>
    private DownloadType mRequestKind;
    private readonly RefCountedScope mDataProvider;
    private readonly DataFeedGroupKey mGroupKey;
    private readonly TickerObjectId mTickerId;
    /// <summary>
    /// Both dates stay default(DateTime) for every kind except end-of-day requests.
    /// </summary>
    private DateTime mStartDate;
    private DateTime mEndDate;

    /// <summary>
    ///   Initialize a new instance
    /// </summary>
    /// <param name="groupKey">Data feed group key of the request</param>
    /// <param name="tickerId">Ticker object to download data for</param>
    /// <param name="dataProvider">Scope the request belongs to</param>
    private DownloadRequest(DataFeedGroupKey groupKey, TickerObjectId tickerId, RefCountedScope dataProvider)
    {
        mGroupKey = groupKey;
        mTickerId = tickerId;
        mDataProvider = dataProvider;
    }

    /// <summary>
    ///   Get type of data to download
    /// </summary>
    public DownloadType GetRequestKind()
    {
        return mRequestKind;
    }

    private void SetRequestKind(DownloadType requestKind)
    {
        mRequestKind = requestKind;
    }

    /// <summary>
    ///   Get the scope the request belongs to
    /// </summary>
    public RefCountedScope GetDataProvider()
    {
        return mDataProvider;
    }

    /// <summary>
    ///   Get the data feed group key of the request
    /// </summary>
    public DataFeedGroupKey GetGroupKey()
    {
        return mGroupKey;
    }

    /// <summary>
    ///   Get the ticker object to download data for
    /// </summary>
    public TickerObjectId GetTickerId()
    {
        return mTickerId;
    }

    /// <summary>
    ///   Get the start date of the requested data
    /// </summary>
    public DateTime GetStartDate()
    {
        return mStartDate;
    }

    private void SetStartDate(DateTime startDate)
    {
        mStartDate = startDate;
    }

    /// <summary>
    ///   Get the end date of the requested data
    /// </summary>
    public DateTime GetEndDate()
    {
        return mEndDate;
    }

    private void SetEndDate(DateTime endDate)
    {
        mEndDate = endDate;
    }

    /// <summary>
    ///   Create a request for ticker information
    /// </summary>
    public static DownloadRequest CreateTickerInfoRequest(DataFeedGroupKey groupKey, TickerObjectId tickerId, RefCountedScope dataProvider)
    {
        DownloadRequest request = new DownloadRequest(groupKey, tickerId, dataProvider);
        request.SetRequestKind(DownloadType.DownloadTickerInfoData);
        return request;
    }

    /// <summary>
    ///   Create a request for end-of-day data
    /// </summary>
    public static DownloadRequest CreateEndOfDayRequest(DataFeedGroupKey groupKey, TickerObjectId tickerId, RefCountedScope dataProvider,
      DateTime endDate, DateTime startDate)
    {
        DownloadRequest request = new DownloadRequest(groupKey, tickerId, dataProvider);
        request.SetRequestKind(DownloadType.DownloadEndOfDayData);
        // Dates are stored as given; nothing checks that the start date precedes the end date.
        request.SetStartDate(startDate);
        request.SetEndDate(endDate);
        return request;
    }

    /// <summary>
    ///   Create a request for real-time data
    /// </summary>
    public static DownloadRequest CreateRealtimeRequest(DataFeedGroupKey groupKey, TickerObjectId tickerId, RefCountedScope dataProvider)
    {
        DownloadRequest request = new DownloadRequest(groupKey, tickerId, dataProvider);
        request.SetRequestKind(DownloadType.DownloadRealtimeData);
        return request;
    }

    /// <summary>
    ///   Create a request for tick data
    /// </summary>
    public static DownloadRequest CreateTickRequest(DataFeedGroupKey groupKey, TickerObjectId tickerId, RefCountedScope dataProvider)
    {
        DownloadRequest request = new DownloadRequest(groupKey, tickerId, dataProvider);
        request.SetRequestKind(DownloadType.DownloadTickData);
        return request;
    }
}
