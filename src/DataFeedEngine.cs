/*
 * Runs market-data downloads on two timers. One timer drains a queue of engine commands that
 * rebuild feed, ticker and requirement state. The other drains a queue of download requests and
 * starts a task for each request on a feed borrowed from a pool. Message-bus reload notifications
 * and the public enable/disable calls only enqueue commands, so all reconfiguration happens in the
 * command timer callback. That callback suspends feeds, requirement updates and the download
 * timer, waits for running downloads, applies the batch and then resumes. Each download looks up
 * the ticker's data source in the shared feed map, appends the fetched quotes and publishes a
 * ReloadTicker message; push-style feeds do the same through the On...Received handlers, and Start
 * must run before anything is processed.
 */
using PortfolioManager.DataFeed.Core.Engine;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Standard;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Views;

/// <summary>
/// Implements IDataFeedHost: the three managers receive this instance in the constructor, and the
/// request queue, command queue and feed map are public so code outside the class can feed work
/// into it.
/// </summary>
public sealed class DataFeedEngine : ContextScopeBase, IDataFeedHost, IDisposable
{
    /// <summary>
    /// Set by Dispose(bool) and checked by ThrowIfDisposed at the start of the public entry points
    /// and the bus handlers.
    /// </summary>
    private bool isDisposed;
    private readonly FileLabelFormatter log;
    private readonly Dispatcher dispatcher;
    private readonly ModelKey<UserObject> currentUser;
    /// <summary>
    /// Holds the same DataFeedGroupInfo objects as DataFeedGroupInfos, keyed by group so status
    /// updates can find an entry; both are rebuilt together in
    /// PopulateDataFeedGroupKeyToDataFeedGroupInfoMap.
    /// </summary>
    private readonly Dictionary<DataFeedGroupKey, DataFeedGroupInfo> dataFeedGroupKeysToDataFeedGroupInfos;
    /// <summary>
    /// Drives DataFeedCommandExecutionTimerCallback, which turns download requests into tasks; it
    /// is paused while engine commands are applied.
    /// </summary>
    private readonly MarketHoursTimer dataFeedCommandExecutionTimer;
    /// <summary>
    /// Drives the command-batch delegate built in the constructor; Stop pauses it and Start resumes
    /// it through ResumeCommandExecution.
    /// </summary>
    private readonly MarketHoursTimer dataFeedEngineCommandExecutionTimer;
    private readonly TaskFactory dataFeedCommandTaskFactory;
    /// <summary>
    /// Download tasks started by the request timer. Finished tasks are pruned at the start of each
    /// callback, and the remaining ones are waited on before a command batch or Stop proceeds.
    /// </summary>
    private readonly LinkedList<Task> tasks;
    /// <summary>
    /// Keyed by ticker id. A download whose ticker is absent here is skipped, and a pushed quote
    /// for an absent ticker is logged and dropped.
    /// </summary>
    private readonly LazyDictionary dataFeedMap;
    /// <summary>
    /// Download requests; a request that can't run yet is put back at the tail.
    /// </summary>
    private readonly ConcurrentQueue<DownloadRequest> dataFeedCommands;
    private readonly ConcurrentQueue<EngineCommand> dataFeedEngineCommands;
    private readonly NavigationHistory dataFeedEngineMessages;
    private readonly DispatchedList<DataFeedGroupInfo> dataFeedGroupInfos;
    private readonly DataRequirementsManager dataRequirementsManager;
    private readonly ActiveDataFeedManager dataFeedInstanceManager;
    private readonly SubscriptionPlanner tickerManager;
    /// <summary>
    /// The five wrappers are kept in fields so they live as long as the engine; Start passes each
    /// one to MessageBus.Subscribe.
    /// </summary>
    private readonly WeakEventHandler<EventArgs> tradesClosedUpdateEventHandler;
    private readonly WeakEventHandler<EventArgs> tradesOpenedUpdateEventHandler;
    private readonly WeakEventHandler<EventArgs> currencyConversionMapsUpdateEventHandler;
    private readonly WeakEventHandler<EventArgs> dataFeedsUpdateEventHandler;
    private readonly WeakEventHandler<EventArgs> tickersUpdateEventHandler;

    public DataFeedEngine(Dispatcher dispatcher, ModelKey<UserObject> currentUser)
    {
        log = new FileLabelFormatter();
        this.dispatcher = dispatcher;
        this.currentUser = currentUser;
        dataFeedGroupKeysToDataFeedGroupInfos = new Dictionary<DataFeedGroupKey, DataFeedGroupInfo>();
        dataFeedCommandTaskFactory = new TaskFactory();
        tasks = new LinkedList<Task>();
        // The download timer calls DataFeedCommandExecutionTimerCallback at the interval set in
        // the developer data feed settings.
        dataFeedCommandExecutionTimer = new MarketHoursTimer(new TimerCallback(DataFeedCommandExecutionTimerCallback), AppSettingsStore.Instance.DeveloperDataFeedSettings.DataFeedCommandExecutionInterval);
        // Command batch: an empty queue is a no-op, so the timer can tick often at little cost.
        // Otherwise everything that touches feed state is suspended and in-flight downloads are
        // awaited before any command is applied.
        dataFeedEngineCommandExecutionTimer = new MarketHoursTimer(new TimerCallback(delegate(object o)
        {
            if (GetCommandQueue().Count == 0) {
                return;
            }
            DataFeedEngineMessages.PushInfo(StringResolver.GetString(-997515173));
            // Suspends feeds, requirement updates and the download timer, then blocks until
            // started download tasks finish, so no task is running while the commands below
            // rebuild state.
            ApplyPendingInstanceSettingsTasks();
            EngineCommand command;
            // Drains every command queued so far, including ones added by bus handlers while the
            // batch runs, and resumes only once at the end.
            while (GetCommandQueue().TryDequeue(out command)) {
                DataFeedGroupKey key2;
                DataFeedGroupKey key;
                DataFeedGroupKey instanceKey;
                DataFeedUpdateKind type = command.GetRequestType();
                switch (type) {
                    // Refreshes the instance pool first, because the group info list and key map
                    // are then rebuilt from the new route table.
                    case DataFeedUpdateKind.UpdateDataFeeds:
                        GetDataFeedInstanceManager().Refresh();
                        PopulateDataFeedGroupKeyToDataFeedGroupInfoMap();
                        GetDataFeedInstanceManager().PauseFeeds();
                        break;

                    // Re-syncs ticker subscriptions and drops cached ticker info and downloaded
                    // records, so they are fetched again for the new ticker set.
                    case DataFeedUpdateKind.UpdateTickers:
                        GetTickerManager().SyncSubscriptions();
                        GetDataRequirementsManager().ClearTickerInfosAndDownloadedDataRecords();
                        GetDataRequirementsManager().ClearAllDownloadedPriceRecords();
                        GetDataFeedInstanceManager().PauseFeeds();
                        break;

                    case DataFeedUpdateKind.UpdateDataRequirements:
                        GetDataRequirementsManager().ClearAllDownloadedPriceRecords();
                        GetTickerManager().SyncSubscriptions();
                        GetDataRequirementsManager().ClearTickerInfosAndDownloadedDataRecords();
                        GetDataRequirementsManager().ClearAllDownloadedPriceRecords();
                        GetDataFeedInstanceManager().PauseFeeds();
                        break;

                    case DataFeedUpdateKind.UpdateDataFeedInstancePool:
                        // The command's request id is wrapped as a group key, and only that
                        // group's state is queried.
                        instanceKey = new DataFeedGroupKey(command.GetRequestId());
                        GetDataFeedInstanceManager().QueryState(instanceKey);
                        break;

                    case DataFeedUpdateKind.RunDataFeed:
                        // Stops the feed for this group, then sets the group's shown status to
                        // Enabled through the dispatcher.
                        key = new DataFeedGroupKey(command.GetRequestId());
                        GetDataFeedInstanceManager().StopFeed(key);
                        UpdateDataFeedStatusTypeEnabled(key);
                        break;

                    case DataFeedUpdateKind.EnableDataFeed:
                        key2 = new DataFeedGroupKey(command.GetRequestId());
                        // When TryStop returns false the group is shown as Enabled; when it
                        // returns true an error message is pushed instead.
                        if (!GetDataFeedInstanceManager().TryStop(key2))
                        {
                            UpdateDataFeedStatusTypeEnabled(key2);
                        }
                        else
                        {
                            DataFeedEngineMessages.PushError(StringResolver.GetString(-997515243));
                        }
                        break;

                    // These kinds, like any unlisted value, are rejected with InvalidEnumException
                    // from inside the timer callback.
                    case DataFeedUpdateKind.UpdateTicker:
                    case DataFeedUpdateKind.UpdateDataRequirement:
                    default:
                        throw new InvalidEnumException(command.GetRequestType(), StringResolver.GetString(-997515017));
                }
            }
            // Resumes the download timer, requirement updates and feeds suspended above, then
            // reports that the batch is done.
            PublishEngineEventArgs();
            DataFeedEngineMessages.PushInfo(StringResolver.GetString(-997515057));
        }), AppSettingsStore.Instance.DeveloperDataFeedSettings.DataFeedEngineCommandExecutionInterval);
        dataFeedMap = new LazyDictionary();
        dataFeedCommands = new ConcurrentQueue<DownloadRequest>();
        dataFeedEngineCommands = new ConcurrentQueue<EngineCommand>();
        dataFeedEngineMessages = new NavigationHistory();
        dataFeedGroupInfos = new DispatchedList<DataFeedGroupInfo>();
        // Each manager receives the user key, the dispatcher and this engine as its host.
        tickerManager = new SubscriptionPlanner(currentUser, dispatcher, this);
        dataFeedInstanceManager = new ActiveDataFeedManager(currentUser, dispatcher, this);
        dataRequirementsManager = new DataRequirementsManager(currentUser, dispatcher, this);
        // Bus handlers do no work themselves: each enqueues an engine command for the next command
        // timer tick. Several reloads arriving between ticks are therefore applied in one
        // suspend/resume cycle. Closed trades, opened trades and currency conversion maps all
        // enqueue the command built by CreateDataRequirementsUpdate.
        tradesClosedUpdateEventHandler = new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(delegate(object s, EventArgs e2)
        {
            this.ThrowIfDisposed();
            EngineCommand item = EngineCommand.CreateDataRequirementsUpdate();
            this.GetCommandQueue().Enqueue(item);
        }));
        tradesOpenedUpdateEventHandler = new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(this.TradesOpenedUpdateEventHandler));
        currencyConversionMapsUpdateEventHandler = new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(delegate(object s, EventArgs e2)
        {
            this.ThrowIfDisposed();
            EngineCommand item = EngineCommand.CreateDataRequirementsUpdate();
            this.GetCommandQueue().Enqueue(item);
        }));
        // A feed reload enqueues a feeds update, and a ticker reload enqueues a tickers update.
        dataFeedsUpdateEventHandler = new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(delegate(object s, EventArgs e2)
        {
            this.ThrowIfDisposed();
            EngineCommand item = EngineCommand.CreateDataFeedsUpdate();
            this.GetCommandQueue().Enqueue(item);
        }));
        tickersUpdateEventHandler = new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(delegate(object s, EventArgs e2)
        {
            this.ThrowIfDisposed();
            EngineCommand item = EngineCommand.CreateTickersUpdate();
            this.GetCommandQueue().Enqueue(item);
        }));
        DataFeedEngineMessages.PushInfo(StringResolver.GetString(-997514362));
    }

    public LazyDictionary GetDataFeedMap()
    {
        return this.dataFeedMap;
    }

    /// <summary>
    /// Public so other code can enqueue downloads; this class drains the queue in
    /// DataFeedCommandExecutionTimerCallback.
    /// </summary>
    public ConcurrentQueue<DownloadRequest> GetRequestQueue()
    {
        return this.dataFeedCommands;
    }

    /// <summary>
    /// Commands enqueued here take effect in the command timer callback, not when they are
    /// enqueued.
    /// </summary>
    public ConcurrentQueue<EngineCommand> GetCommandQueue()
    {
        return this.dataFeedEngineCommands;
    }

    public NavigationHistory DataFeedEngineMessages
    {
        get
        {
            return this.dataFeedEngineMessages;
        }
    }

    public DispatchedList<DataFeedGroupInfo> DataFeedGroupInfos
    {
        get
        {
            return this.dataFeedGroupInfos;
        }
    }

    public DataRequirementsManager GetDataRequirementsManager()
    {
        return this.dataRequirementsManager;
    }

    public ActiveDataFeedManager GetDataFeedInstanceManager()
    {
        return this.dataFeedInstanceManager;
    }

    public SubscriptionPlanner GetTickerManager()
    {
        return this.tickerManager;
    }

    /// <summary>
    /// Enqueues a data-requirements update, as the closed-trades and currency-map handlers do;
    /// after Dispose it throws ObjectDisposedException instead.
    /// </summary>
    private void TradesOpenedUpdateEventHandler(object sender, EventArgs e)
    {
        this.ThrowIfDisposed();
        EngineCommand item = EngineCommand.CreateDataRequirementsUpdate();
        this.GetCommandQueue().Enqueue(item);
    }

    /// <summary>
    /// Clears, then refills the list and the key map from the instance manager's route table. A
    /// blocked scheduler is shown as Disabled and any other as Enabled. SelectedDataFeedPluginInfo
    /// falls back to null when the scheduler has no current feed. Called from Start and from the
    /// UpdateDataFeeds command.
    /// </summary>
    private void PopulateDataFeedGroupKeyToDataFeedGroupInfoMap()
    {
        this.DataFeedGroupInfos.Clear();
        this.dataFeedGroupKeysToDataFeedGroupInfos.Clear();
        foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> keyValuePair in this.GetDataFeedInstanceManager().GetRouteTable())
        {
            DataFeedGroupKey key = keyValuePair.Key;
            DataFeedScheduler2 value = keyValuePair.Value;
            DataFeedGroupInfo dataFeedGroupInfo = new DataFeedGroupInfo(key);
            dataFeedGroupInfo.MarketName = value.GetMarket().Name;
            dataFeedGroupInfo.DataFeedDataType = value.DataFeedDataType;
            dataFeedGroupInfo.ExactDataFeedType = value.ExactDataFeedType;
            dataFeedGroupInfo.DataFeedStatusType = ((value.IsBlocked() ? DataFeedStatusType.Disabled : DataFeedStatusType.Enabled));
            dataFeedGroupInfo.IsManual = value.IsManual;
            dataFeedGroupInfo.SelectedDataFeedPluginInfo = FunctionalExtensions.MapOrDefault(value.GetCurrentFeed(), (EventDrivenFeedManager a) => a.DataFeedPluginInfo, null);
            this.DataFeedGroupInfos.Add(dataFeedGroupInfo);
            this.dataFeedGroupKeysToDataFeedGroupInfos.Add(keyValuePair.Key, dataFeedGroupInfo);
        }
    }

    /// <summary>
    /// These four helpers only fix the status argument passed to UpdateDataFeedStatusType.
    /// </summary>
    private void UpdateDataFeedStatusTypePending(DataFeedGroupKey a)
    {
        this.UpdateDataFeedStatusType(a, DataFeedStatusType.Pending);
    }

    private void UpdateDataFeedStatusTypeRunning(DataFeedGroupKey a)
    {
        this.UpdateDataFeedStatusType(a, DataFeedStatusType.Running);
    }

    private void UpdateDataFeedStatusTypeDisabled(DataFeedGroupKey a)
    {
        this.UpdateDataFeedStatusType(a, DataFeedStatusType.Disabled);
    }

    private void UpdateDataFeedStatusTypeEnabled(DataFeedGroupKey a)
    {
        this.UpdateDataFeedStatusType(a, DataFeedStatusType.Enabled);
    }

    /// <summary>
    /// A key that isn't in the map, for example one used before Start has built it, is ignored. The
    /// assignment is posted with BeginInvoke at Background priority, so it runs later on the
    /// dispatcher's thread and the caller, often a timer or task thread, doesn't wait for it.
    /// </summary>
    private void UpdateDataFeedStatusType(DataFeedGroupKey a, DataFeedStatusType b)
    {
        DataFeedGroupInfo dataFeedGroupInfo;
        if (this.dataFeedGroupKeysToDataFeedGroupInfos.TryGetValue(a, out dataFeedGroupInfo))
        {
            this.dispatcher.BeginInvoke(new Action<DataFeedGroupInfo, DataFeedStatusType>(delegate(DataFeedGroupInfo info, DataFeedStatusType status)
            {
                info.DataFeedStatusType = status;
            }), DispatcherPriority.Background, new object[] { dataFeedGroupInfo, b });
        }
    }

    /// <summary>
    /// Order matters: feeds and requirement updates are suspended and the download timer paused
    /// before the wait. The ToArray snapshot therefore covers the tasks already started, and the
    /// calling thread blocks until they complete.
    /// </summary>
    private void ApplyPendingInstanceSettingsTasks()
    {
        this.GetDataFeedInstanceManager().SuspendFeeds();
        this.GetDataRequirementsManager().SuspendUpdates();
        this.dataFeedCommandExecutionTimer.Pause();
        Task.WaitAll(this.tasks.ToArray<Task>());
    }

    /// <summary>
    /// Pauses the command timer first so no new batch starts, then suspends processing and waits
    /// for downloads. Bus handlers stay subscribed, so commands keep queuing until the command
    /// timer runs again.
    /// </summary>
    public void Stop()
    {
        this.ThrowIfDisposed();
        this.dataFeedEngineCommandExecutionTimer.Pause();
        this.ApplyPendingInstanceSettingsTasks();
    }

    /// <summary>
    /// Undoes ApplyPendingInstanceSettingsTasks, resuming the download timer, requirement updates
    /// and feeds in the opposite order from the one in which they were suspended.
    /// </summary>
    private void PublishEngineEventArgs()
    {
        this.dataFeedCommandExecutionTimer.Resume();
        this.GetDataRequirementsManager().ResumeUpdates();
        this.GetDataFeedInstanceManager().ResumeFeeds();
    }

    /// <summary>
    /// Resumes download processing before the command timer, so the first command batch finds
    /// everything running and suspends it itself.
    /// </summary>
    private void ResumeCommandExecution()
    {
        this.ThrowIfDisposed();
        this.PublishEngineEventArgs();
        this.dataFeedEngineCommandExecutionTimer.Resume();
    }

    /// <summary>
    /// Builds the initial state directly rather than through the command queue: subscriptions are
    /// synced, instances refreshed and the group info list filled before the timers resume. Bus
    /// subscriptions come last, so reload notifications start enqueuing commands only once the
    /// engine is running.
    /// </summary>
    public void Start()
    {
        this.ThrowIfDisposed();
        this.GetTickerManager().SyncSubscriptions();
        this.GetDataFeedInstanceManager().Refresh();
        this.PopulateDataFeedGroupKeyToDataFeedGroupInfoMap();
        this.GetDataFeedInstanceManager().PauseFeeds();
        this.ResumeCommandExecution();
        MessageBus.GetInstance().Subscribe(this.dispatcher, Views.ReloadRequestType.ReloadCloseTrades, this.GetContext(), this.tradesClosedUpdateEventHandler, true);
        MessageBus.GetInstance().Subscribe(this.dispatcher, Views.ReloadRequestType.ReloadOpenTrades, this.GetContext(), this.tradesOpenedUpdateEventHandler, true);
        MessageBus.GetInstance().Subscribe(this.dispatcher, Views.ReloadRequestType.ReloadCurrencyConversionMaps, this.GetContext(), this.currencyConversionMapsUpdateEventHandler, true);
        MessageBus.GetInstance().Subscribe(this.dispatcher, Views.ReloadRequestType.ReloadDataFeeds, this.GetContext(), this.dataFeedsUpdateEventHandler, true);
        MessageBus.GetInstance().Subscribe(this.dispatcher, Views.ReloadRequestType.ReloadTickers, this.GetContext(), this.tickersUpdateEventHandler, true);
    }

    /// <summary>
    /// Only enqueues the command built by CreateRunDataFeedUpdate for the next batch, and marks the
    /// group Pending at once through the dispatcher.
    /// </summary>
    public void DisableDataFeed(DataFeedGroupKey a)
    {
        this.ThrowIfDisposed();
        EngineCommand item = EngineCommand.CreateRunDataFeedUpdate(a);
        this.GetCommandQueue().Enqueue(item);
        this.UpdateDataFeedStatusTypePending(a);
    }

    /// <summary>
    /// Enqueues an EnableDataFeed command and marks the group Running at once; the batch later sets
    /// Enabled or pushes an error, depending on TryStop.
    /// </summary>
    public void EnableDataFeed(DataFeedGroupKey a)
    {
        this.ThrowIfDisposed();
        EngineCommand item = EngineCommand.CreateEnableDataFeedUpdate(a);
        this.GetCommandQueue().Enqueue(item);
        this.UpdateDataFeedStatusTypeRunning(a);
    }

    /// <summary>
    /// Adapts a typed download action to the Action&lt;object&gt; that TaskFactory.StartNew takes.
    /// The state must be an object array holding the request, the feed and its
    /// EventDrivenFeedManager, in that order.
    /// </summary>
    private Action<object> ActionWrapper(Action<DownloadRequest, DataFeedBase, TickerDataSource> a)
    {
        return delegate(object state)
        {
            object[] array = (object[])state;
            DownloadRequest dataFeedPartitionTaskSettings = (DownloadRequest)array[0];
            DataFeedBase dataFeedBase = (DataFeedBase)array[1];
            EventDrivenFeedManager dataFeedInstanceInfo = (EventDrivenFeedManager)array[2];
            string str;
            try
            {
                ClientContext clientContext;
                // When the ticker is missing from the feed map the action isn't run, but the feed
                // is still returned to the pool below.
                if (this.GetDataFeedMap().TryGetValue(dataFeedPartitionTaskSettings.GetTickerId(), out clientContext))
                {
                    a(dataFeedPartitionTaskSettings, dataFeedBase, clientContext.GetChannel());
                    // On success the provider reference is released with false; the failure path
                    // below releases it with true.
                    dataFeedPartitionTaskSettings.GetDataProvider().ReleaseReference(false);
                }
            }
            catch (Exception ex)
            {
                // Download errors are handled here: a warning naming the plugin is pushed, the
                // error is logged, the manager's sequence is advanced and the reference released,
                // and the task then finishes normally.
                str = string.Format(StringResolver.GetString(-997472489), dataFeedInstanceInfo.DataFeedPluginInfo.Name, ex.Message);
                this.DataFeedEngineMessages.PushWarning(str);
                this.log.LogError(ex.Message, StringResolver.GetString(-997514457), StringResolver.GetString(-997514314), 404);
                dataFeedInstanceInfo.NextSequence();
                dataFeedPartitionTaskSettings.GetDataProvider().ReleaseReference(true);
            }
            // Returns the borrowed feed to the manager's pool after either path, so the next
            // request in DataFeedCommandExecutionTimerCallback can take it.
            dataFeedInstanceInfo.GetFeeds().Add(dataFeedBase);
        };
    }

    private void ProcessDataFeedInstanceFailed(EventDrivenFeedManager a)
    {
        string name = a.DataFeedPluginInfo.Name;
        string message = string.Format(StringResolver.GetString(-997515125), name);
        this.DataFeedEngineMessages.PushError(message);
    }

    private void ProcessDataFeedInstanceScheduledToRunAgain(EventDrivenFeedManager a)
    {
        string message = string.Format(StringResolver.GetString(-997514940), a.DataFeedPluginInfo.Name);
        this.DataFeedEngineMessages.PushInfo(message);
    }

    private void RemoveCompletedTasks()
    {
        LinkedListNode<Task> node = this.tasks.First;
        while (node != null)
        {
            // Next is saved before the node is removed, so the walk continues past a removed node.
            LinkedListNode<Task> next = node.Next;
            if (node.Value.IsCompleted || node.Value.IsFaulted || node.Value.IsCanceled)
            {
                node.List.Remove(node);
            }
            node = next;
        }
    }

    /// <summary>
    /// Runs on each download timer tick. Each dequeued request ends one of three ways. It is
    /// dropped when UpdateState returns true, or put back at the queue tail when throttled or when
    /// no feed is free. Otherwise it is started as a task on a feed taken from the manager's pool.
    /// </summary>
    private void DataFeedCommandExecutionTimerCallback(object o)
    {
        this.RemoveCompletedTasks();
        EventDrivenFeedManager dataFeedInstanceInfo;
        DownloadRequest dataFeedPartitionTaskSetings;
        while (this.GetRequestQueue().TryDequeue(out dataFeedPartitionTaskSetings))
        {
            DataFeedBase dataFeedBase;
            DateTime now;
            FeedState feedState;
            bool isKnown;
            // A true result drops the request; if isKnown is also false, the group is shown as
            // Disabled and a failure message is pushed. The provider reference is released with
            // true either way.
            if (this.GetDataFeedInstanceManager().UpdateState(dataFeedPartitionTaskSetings.GetGroupKey(), out dataFeedInstanceInfo, out feedState, out isKnown))
            {
                if (!isKnown)
                {
                    this.UpdateDataFeedStatusTypeDisabled(dataFeedPartitionTaskSetings.GetGroupKey());
                    this.ProcessDataFeedInstanceFailed(dataFeedInstanceInfo);
                }
                dataFeedPartitionTaskSetings.GetDataProvider().ReleaseReference(true);
            }
            else
            {
                if (dataFeedInstanceInfo.DataFeedSettings.CommonSettings.ThrottleRequests)
                {
                    now = DateTime.UtcNow;
                    // Minimum spacing between requests in milliseconds, using integer division.
                    // For example, 60 seconds and 30 requests give 60000 / 30 = 2000 ms, so a
                    // request 1500 ms after the last one goes back in the queue.
                    int num2 = dataFeedInstanceInfo.DataFeedSettings.CommonSettings.ThrottleTimeSpanInSeconds * 1000 / dataFeedInstanceInfo.DataFeedSettings.CommonSettings.MaximumNumberOfRequests;
                    if ((now - dataFeedInstanceInfo.GetLastReceived()).TotalMilliseconds < num2)
                    {
                        this.GetRequestQueue().Enqueue(dataFeedPartitionTaskSetings);
                        continue;
                    }
                    // The time is recorded only when a request is let through, so requeued
                    // attempts don't move the window forward.
                    dataFeedInstanceInfo.SetLastReceived(now);
                }
                // The feed pool bounds how many downloads one manager runs at once; while every
                // feed is borrowed, requests wait in the queue.
                if (!dataFeedInstanceInfo.GetFeeds().TryTake(out dataFeedBase))
                {
                    this.GetRequestQueue().Enqueue(dataFeedPartitionTaskSetings);
                }
                else
                {
                    // The repeat-previous-setting state only adds an info message; the request
                    // still runs.
                    if (feedState == FeedState.RepeatPreviousSetting)
                    {
                        this.ProcessDataFeedInstanceScheduledToRunAgain(dataFeedInstanceInfo);
                    }
                    // Each case builds a typed action, wraps it with ActionWrapper and starts it
                    // as a task. The task is added to tasks so command batches and Stop can wait
                    // for it.
                    switch (dataFeedPartitionTaskSetings.GetRequestKind())
                    {
                        case DownloadType.DownloadEndOfDayData:
                            {
                                Action<DownloadRequest, DataFeedBase, TickerDataSource> action = delegate(DownloadRequest request, DataFeedBase b, TickerDataSource source)
                                {
                                    // The fetch starts from the latest stored end-of-day quote and
                                    // uses the request's dates; new quotes are appended and a
                                    // ReloadTicker message names the ticker.
                                    IOpenInterestQuote[] quotes = ((EndOfDayDataFeedBase)b).GetQuotes(source.GetTickerSource(), source.GetEndOfDayQuotes().GetLatestQuote(), request.GetEndDate(), request.GetStartDate());
                                    source.GetEndOfDayQuotes().AddRange(quotes);
                                    MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, request.GetTickerId().ToStringArray());
                                };
                                Task item = this.dataFeedCommandTaskFactory.StartNew(this.ActionWrapper(action), new object[]
                                {
                                    dataFeedPartitionTaskSetings,
                                    dataFeedBase,
                                    dataFeedInstanceInfo
                                });
                                this.tasks.AddLast(item);
                                break;
                            }

                        case DownloadType.DownloadTickerInfoData:
                            {
                                Action<DownloadRequest, DataFeedBase, TickerDataSource> action = delegate(DownloadRequest request, DataFeedBase b, TickerDataSource source)
                                {
                                    OptionalValue<IDescribedTicker> tickerInfoData = ((TickerInfoDataDataFeedBase)b).GetTickerInfoData(source.GetTickerSource());
                                    // Ticker details are applied and announced only when the feed
                                    // returns a value; an empty result publishes nothing.
                                    if (tickerInfoData.HasValue())
                                    {
                                        source.GetTickerSource().Apply(tickerInfoData.Value);
                                        MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, request.GetTickerId().ToStringArray());
                                    }
                                };
                                Task item = this.dataFeedCommandTaskFactory.StartNew(this.ActionWrapper(action), new object[]
                                {
                                    dataFeedPartitionTaskSetings,
                                    dataFeedBase,
                                    dataFeedInstanceInfo
                                });
                                this.tasks.AddLast(item);
                                break;
                            }

                        case DownloadType.DownloadRealtimeData:
                            {
                                Action<DownloadRequest, DataFeedBase, TickerDataSource> action = new Action<DownloadRequest, DataFeedBase, TickerDataSource>(this.DownloadRealtimeData);
                                Task item = this.dataFeedCommandTaskFactory.StartNew(this.ActionWrapper(action), new object[]
                                {
                                    dataFeedPartitionTaskSetings,
                                    dataFeedBase,
                                    dataFeedInstanceInfo
                                });
                                this.tasks.AddLast(item);
                                break;
                            }

                        case DownloadType.DownloadTickData:
                            {
                                Action<DownloadRequest, DataFeedBase, TickerDataSource> action = new Action<DownloadRequest, DataFeedBase, TickerDataSource>(this.DownloadTickData);
                                Task item = this.dataFeedCommandTaskFactory.StartNew(this.ActionWrapper(action), new object[]
                                {
                                    dataFeedPartitionTaskSetings,
                                    dataFeedBase,
                                    dataFeedInstanceInfo
                                });
                                this.tasks.AddLast(item);
                                break;
                            }

                        // Any other request kind throws InvalidEnumException from inside the timer
                        // callback.
                        default:
                            {
                                throw new InvalidEnumException(dataFeedPartitionTaskSetings.GetRequestKind(), StringResolver.GetString(-997514980));
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Incremental tick download. The newest stored tick and its time are passed as the starting
    /// point, or DateTime.MinValue when nothing is stored, with DateTime.Now in local time as the
    /// end. Results are appended to the source's tick quotes, and the ticker is announced with
    /// ReloadTicker.
    /// </summary>
    private void DownloadTickData(DownloadRequest a, DataFeedBase b, TickerDataSource o)
    {
        OptionalValue<IQuote> result;

        TickDataFeedBase tickDataFeedBase = (TickDataFeedBase)b;
        OptionalValue<IQuote> currentExtremeTick = o.GetTickQuotes().GetLatestQuote();
        InstrumentBase assetInfo = o.GetTickerSource();
        DateTime dateTime;
        if (!currentExtremeTick.HasValue())
        {
            result = currentExtremeTick;
            dateTime = DateTime.MinValue;
        }
        else
        {
            result = currentExtremeTick;
            dateTime = currentExtremeTick.Value.DateTime;
        }
        IQuote[] ticks = tickDataFeedBase.GetTicks(assetInfo, result, dateTime, DateTime.Now);

        o.GetTickQuotes().AddRange(ticks);
        MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, a.GetTickerId().ToStringArray());
    }

    /// <summary>
    /// Follows the same pattern as DownloadTickData for realtime quotes: it starts at the latest
    /// stored quote's time or DateTime.MinValue and ends at DateTime.Now.
    /// </summary>
    private void DownloadRealtimeData(DownloadRequest a, DataFeedBase b, TickerDataSource o)
    {
        OptionalValue<IRealtimeQuote> result;

        RealtimeDataFeedBase realtimeDataFeedBase = (RealtimeDataFeedBase)b;
        OptionalValue<IRealtimeQuote> currentExtremeRealtimeQuote = o.GetRealtimeQuotes().GetLatestQuote();
        InstrumentBase assetInfo = o.GetTickerSource();
        DateTime dateTime;
        if (!currentExtremeRealtimeQuote.HasValue())
        {
            result = currentExtremeRealtimeQuote;
            dateTime = DateTime.MinValue;
        }
        else
        {
            result = currentExtremeRealtimeQuote;
            dateTime = currentExtremeRealtimeQuote.Value.DateTime;
        }
        IRealtimeQuote[] realtimeQuotes = realtimeDataFeedBase.GetQuotes(assetInfo, result, dateTime, DateTime.Now);

        o.GetRealtimeQuotes().AddRange(realtimeQuotes);
        MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, a.GetTickerId().ToStringArray());
    }

    /// <summary>
    /// Push path for end-of-day quotes: the event's source id selects the ticker in the feed map,
    /// the quotes are appended and ReloadTicker is published. For an unknown source the error is
    /// logged and the quotes are dropped.
    /// </summary>
    public void OnEndOfDayDataReceived(object a, EndOfDayQuotesEventArgs b)
    {
        ClientContext clientContext;
        if (this.GetDataFeedMap().TryGetValue(b.GetSource(), out clientContext))
        {
            clientContext.GetChannel().GetEndOfDayQuotes().AddRange(b.EndOfDayQuotes);
            MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, b.GetSource().ToStringArray());
        }
        else
        {
            this.log.LogError(StringResolver.GetString(-997514754), StringResolver.GetString(-997514457), StringResolver.GetString(-997514856), 630);
        }
    }

    /// <summary>
    /// Same lookup, append and publish path as OnEndOfDayDataReceived, applied to realtime quotes.
    /// </summary>
    public void OnRealtimeQuotesReceived(object a, RealtimeQuotesEventArgs b)
    {
        ClientContext clientContext;
        if (this.GetDataFeedMap().TryGetValue(b.GetSource(), out clientContext))
        {
            clientContext.GetChannel().GetRealtimeQuotes().AddRange(b.RealtimeQuotes);
            MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, b.GetSource().ToStringArray());
        }
        else
        {
            this.log.LogError(StringResolver.GetString(-997513604), StringResolver.GetString(-997514457), StringResolver.GetString(-997513699), 650);
        }
    }

    /// <summary>
    /// Same lookup, append and publish path as OnEndOfDayDataReceived, applied to tick quotes.
    /// </summary>
    public void OnTickQuotesReceived(object a, TickQuotesEventArgs b)
    {
        ClientContext clientContext;
        if (this.GetDataFeedMap().TryGetValue(b.GetSource(), out clientContext))
        {
            clientContext.GetChannel().GetTickQuotes().AddRange(b.TickQuotes);
            MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, b.GetSource().ToStringArray());
        }
        else
        {
            this.log.LogError(StringResolver.GetString(-997513487), StringResolver.GetString(-997514457), StringResolver.GetString(-997513574), 670);
        }
    }

    protected void ThrowIfDisposed()
    {
        if (this.isDisposed)
        {
            // The message carries the runtime type's full name, which here is always
            // DataFeedEngine because the class is sealed.
            throw new ObjectDisposedException(base.GetType().FullName);
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guarded by isDisposed, so a second call does nothing. The managers are disposed before the
    /// two timers, and the flag is set whatever the value of disposing.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!this.isDisposed)
        {
            if (disposing)
            {
                this.BeginWriteScope();
                this.GetDataRequirementsManager().Dispose();
                this.GetDataFeedInstanceManager().Dispose();
                this.dataFeedCommandExecutionTimer.Dispose();
                this.dataFeedEngineCommandExecutionTimer.Dispose();
            }
            this.isDisposed = true;
        }
    }
}
