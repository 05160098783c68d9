/// <summary>
/// What DataFeedScheduler2.NextFeedStatus found: no usable feed (the group is blocked), the current
/// feed still usable, or a switch from a failing feed to the next one in the queue.
/// </summary>
public enum FeedState
{
    NoDataFeedFound = 0,

    NewSettingFound = 1,

    RepeatPreviousSetting = 2,
}
