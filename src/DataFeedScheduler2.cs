using System.Collections.Generic;
using System.Windows.Threading;
using PortfolioManager.Core;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DatabaseModel;

/// <summary>
///   The data feed scheduler class holds a queue of feeds and contains logic in order to control the data retrieval.
/// </summary>
public sealed class DataFeedScheduler2
{
    #region Fields

    /// <summary>
    /// Feeds rotate through this queue: the feed taken as current is put back at the tail, so the
    /// queue keeps every feed, current included.
    /// </summary>
    private readonly Queue<EventDrivenFeedManager> _queueOfSettings;

    private EventDrivenFeedManager _currentSetting;

    /// <summary>
    /// Holds the feed that was current at the most recent switch; set only in NextFeedStatus.
    /// </summary>
    private EventDrivenFeedManager _failedSetting;

    private readonly DataFeedGroupKey _dataFeed;

    private readonly MarketInfo _marketInfo;

    private readonly DataFeedDataType _dataFeedDataType;

    private readonly ExactDataFeedType _exactDataFeedType;

    private readonly bool _isManual;

    /// <summary>
    /// Once set, NextFeedStatus returns NoDataFeedFound at once until Reset clears it.
    /// </summary>
    private bool _shouldStopRequest;

    #endregion

    /// <summary>
    ///   Initializes a new instance of the <see cref="DataFeedScheduler2" /> class.
    /// </summary>
    /// <param name="dispatcher">The main thread dispatcher.</param>
    /// <param name="dataFeed">The Data Feed.</param>
    /// <param name="marketInfo">The Market Information.</param>
    /// <param name="dataFeedDataType">Data Feed Data Type.</param>
    /// <param name="exactDataFeedType">Exact Data Feed Type.</param>
    /// <param name="manual">Determines if Data Feed is for manual sync.</param>
    public DataFeedScheduler2(Dispatcher dispatcher, DataFeedGroupKey dataFeed, MarketInfo marketInfo, DataFeedDataType dataFeedDataType, ExactDataFeedType exactDataFeedType, bool manual)
    {
        _queueOfSettings = new Queue<EventDrivenFeedManager>();
        _currentSetting = null;
        _failedSetting = null;
        SetShouldStopRequest(false);
        _dataFeed = dataFeed;
        _marketInfo = marketInfo;
        _dataFeedDataType = dataFeedDataType;
        _exactDataFeedType = exactDataFeedType;
        _isManual = manual;
    }

    #region Properties

    /// <summary>
    ///   Gets the Data Feed Data Type.
    /// </summary>
    /// <returns>
    ///   The <see cref="DataFeedDataType" />.
    /// </returns>
    public DataFeedDataType DataFeedDataType
    {
        get { return _dataFeedDataType; }
    }

    /// <summary>
    ///   Gets the Exact Data Feed Type.
    /// </summary>
    /// <returns>
    ///   The <see cref="DatabaseModel.ExactDataFeedType" />.
    /// </returns>
    public ExactDataFeedType ExactDataFeedType
    {
        get { return _exactDataFeedType; }
    }

    /// <summary>
    ///   Gets the value that represents whether the index is manual.
    /// </summary>
    public bool IsManual
    {
        get { return _isManual; }
    }

    #endregion

    #region methods

    /// <summary>
    ///   Gets the Data Feed.
    /// </summary>
    /// <returns>
    ///   The <see cref="DataFeedGroupKey" />.
    /// </returns>
    public DataFeedGroupKey GetGroupKey()
    {
        return _dataFeed;
    }

    /// <summary>
    ///   Gets the Market Information.
    /// </summary>
    /// <returns>
    ///   The <see cref="MarketInfo" />.
    /// </returns>
    public MarketInfo GetMarket()
    {
        return _marketInfo;
    }

    /// <summary>
    ///   Determines whether request should stop.
    /// </summary>
    /// <returns>
    ///   The <see cref="bool" />.
    /// </returns>
    public bool IsBlocked()
    {
        return _shouldStopRequest;
    }

    /// <summary>
    ///   Sets the value that determines whether the data feed information should stop being requested.
    /// </summary>
    /// <param name="value">The value.</param>
    private void SetShouldStopRequest(bool value)
    {
        _shouldStopRequest = value;
    }

    /// <summary>
    /// Gets the queue of settings.
    /// </summary>
    /// <returns>The queue of <see cref="EventDrivenFeedManager"/>.</returns>
    public Queue<EventDrivenFeedManager> GetPendingFeeds()
    {
        return _queueOfSettings;
    }

    /// <summary>
    /// Gets the failed setting.
    /// </summary>
    /// <returns>The <see cref="EventDrivenFeedManager"/>.</returns>
    public EventDrivenFeedManager GetPreviousFeed()
    {
        return _failedSetting;
    }

    /// <summary>
    /// Gets the current setting.
    /// </summary>
    /// <returns>The <see cref="EventDrivenFeedManager"/>.</returns>
    public EventDrivenFeedManager GetCurrentFeed()
    {
        return _currentSetting;
    }

    /// <summary>
    /// Adds the data feed settings.
    /// </summary>
    /// <param name="dataFeedSetting">The data feed settings.</param>
    public void Enqueue(EventDrivenFeedManager dataFeedSetting)
    {
        _queueOfSettings.Enqueue(dataFeedSetting);
    }

    /// <summary>
    /// Resumes the data feeder.
    /// </summary>
    public void Reset()
    {
        // Resets the error sequence of every queued feed; the current feed is included because it
        // stays in the queue.
        foreach (var dataFeedSetting in _queueOfSettings)
        {
            dataFeedSetting.ResetSequence();
        }

        SetShouldStopRequest(false);
    }

    /// <summary>
    /// Gets the status constant of the data feeder.
    /// </summary>
    /// <returns>The <see cref="FeedState"/>.</returns>
    public FeedState NextFeedStatus()
    {
        // On the first call the head feed becomes current and is moved to the tail, then the call
        // repeats with a current feed set.
        if (_currentSetting == null && _queueOfSettings.Count > 0)
        {
            _currentSetting = _queueOfSettings.Dequeue();
            _queueOfSettings.Enqueue(_currentSetting);
            return NextFeedStatus();
        }

        // Checked after choosing a first feed, so a blocked scheduler still picks one.
        if (IsBlocked())
        {
            return FeedState.NoDataFeedFound;
        }

        // Reached only with an empty queue: with no feeds the scheduler blocks itself.
        if (_currentSetting == null)
        {
            SetShouldStopRequest(true);
            return FeedState.NoDataFeedFound;
        }

        // A feed stays usable while its sequence is at most MaxErrors; with MaxErrors 3 a sequence
        // of 3 still returns NewSettingFound.
        if (_currentSetting.GetSequence() <= _currentSetting.DataFeedSettings.CommonSettings.MaxErrors)
        {
            SetShouldStopRequest(false);
            return FeedState.NewSettingFound;
        }

        // A switch needs at least two queued feeds, since the current feed is itself one of them.
        if (_queueOfSettings.Count > 1)
        {
            var peekSettings = _queueOfSettings.Peek();

            // The candidate uses a strict less-than, so a feed with sequence equal to MaxErrors is
            // kept as current but not switched to.
            if (peekSettings.GetSequence() < peekSettings.DataFeedSettings.CommonSettings.MaxErrors)
            {
                _failedSetting = _currentSetting;
                _currentSetting = peekSettings;
                _queueOfSettings.Dequeue();
                // The new current feed moves to the tail, keeping the rotation order.
                _queueOfSettings.Enqueue(peekSettings);
                SetShouldStopRequest(false);
                return FeedState.RepeatPreviousSetting;
            }
        }

        // The current feed is over its limit and no other feed qualifies, so requests stop until
        // Reset.
        SetShouldStopRequest(true);
        return FeedState.NoDataFeedFound;
    }

    #endregion
}
