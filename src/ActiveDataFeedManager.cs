using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using PortfolioManager.Controller;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DatabaseModel;

public sealed class ActiveDataFeedManager : UserViewModelBase, IDisposable
{
	bool IsDisposed;
	int ObserverId;
	readonly LookupTable DataFeedMap;
	readonly DataFeedScheduler Scheduler;
	readonly DataFeedManager FeedManager;

	public ActiveDataFeedManager
	(
		ModelKey<UserObject> userKey,
		Dispatcher dispatcher,
		IDataFeedHost host
	)
		: base
		(
			host,
			userKey,
			dispatcher
		)
	{
		DataFeedMap = new LookupTable();
		Scheduler = new DataFeedScheduler(userKey, dispatcher, host);
		FeedManager = new DataFeedManager(userKey, dispatcher, host);
	}

	void SetupRequestedDataFeeds(LazyDataContext context, LookupTable map)
	{
		var dfs = context.GetDataFeedManager().ActiveDataFeeds;
		// Feeds sharing market, exact feed type and manual flag form one group; each group is
		// ordered by ascending Priority, so the lowest number runs first.
		var group = dfs.GroupBy(a => new TripleKey<MarketObjectWrapper, ExactDataFeedType, bool>
				(
					a.DataFeedSettings.CommonSettings.MarketInfo.MarketKey,
					a.DataFeedPluginInfo.ExactDataFeedType,
					a.DataFeedSettings.CommonSettings.IsManual
				))
			.Select(a => a.OrderBy(b => b.DataFeedSettings.CommonSettings.Priority));

		// Routes are rebuilt from scratch, so groups from an earlier refresh do not survive.
		map.GetEntries().Clear();

		foreach (var feeds in group)
		{
			// GroupBy never yields empty groups, so First is safe; the first feed supplies the
			// settings shared by the whole group.
			var first = feeds.First();

			// ObserverId keeps increasing across refreshes, so a group key is never reused within
			// one manager.
			var key = new DataFeedGroupKey(ObserverId++);
			var scheduler = new DataFeedScheduler2(GetDispatcher(), key, first.DataFeedSettings.CommonSettings.MarketInfo,
				first.DataFeedPluginInfo.DataFeedDataType, first.DataFeedPluginInfo.ExactDataFeedType, first.DataFeedSettings.CommonSettings.IsManual);

			foreach (var feed in feeds)
			{
				var feedManager = new EventDrivenFeedManager
				(
					GetHost(),
					key,
					feed.DataFeedPluginInfo,
					feed.DataFeedSettings
				);
				scheduler.Enqueue(feedManager);
			}

			// Advances the scheduler to its first feed before the group becomes visible in the
			// route table.
			scheduler.NextFeedStatus();
			map.GetEntries().Add(key, scheduler);
		}
	}

	public void Refresh()
	{
		AssertIsNotDisposed();

		// Order matters: scheduled work is cleared before the routes are rebuilt, then the new
		// routes are initialized and registered.
		Scheduler.ClearAll();
		FeedManager.StartIntradayFeeds(DataFeedMap);

		var context = new LazyDataContext(GetUserKey(), false, false);
		SetupRequestedDataFeeds(context, DataFeedMap);

		FeedManager.InitializeFeeds(DataFeedMap);
		Scheduler.RegisterFeeds(DataFeedMap);
	}

	public void StopFeed(DataFeedGroupKey key)
	{
		AssertIsNotDisposed();

		DataFeedScheduler2 result;
		// An unknown key is reported through Fatal rather than thrown.
		if (GetRouteTable().TryGetValue(key, out result))
		{
			var mode = result.GetCurrentFeed().DataFeedPluginInfo.DataFeedPluginType;
			switch (mode)
			{
				case ExecutionMode.Standard:
					Scheduler.RunAction(key);
					break;
				case ExecutionMode.EventDriven:
					FeedManager.StartAllFeedPlugins(result.GetCurrentFeed());
					break;
				default:
					throw new InvalidEnumException(mode, StringResolver.GetString(-997514161));
			}
		}
		else
		{
			var msg = string.Format(StringResolver.GetString(-997514191), key);
			GetLogWriter().LogError(msg, StringResolver.GetString(-997514230), StringResolver.GetString(-997514161), 116);
		}
	}

	public void PauseFeeds()
	{
		AssertIsNotDisposed();

		Scheduler.RunAutomaticActions();
		FeedManager.InitializeDailyFeeds(DataFeedMap);
	}

	public void ResumeFeeds()
	{
		AssertIsNotDisposed();

		Scheduler.ResumeAll();
		FeedManager.StartIntradayFeeds(DataFeedMap);
	}

	public void SuspendFeeds()
	{
		AssertIsNotDisposed();

		Scheduler.PauseAll();
		FeedManager.StopIntradayFeeds(DataFeedMap);
	}

	public bool TryStop(DataFeedGroupKey key)
	{
		AssertIsNotDisposed();

		DataFeedScheduler2 scheduler;
		if (DataFeedMap.GetEntries().TryGetValue(key, out scheduler))
		{
			scheduler.Reset();
			return UpdateState(scheduler, out EventDrivenFeedManager _, out FeedState _, out bool _);
		}

		// A key with no group counts as blocked, matching what UpdateState reports for it.
		return true;
	}

	public bool QueryState(DataFeedGroupKey key)
	{
		AssertIsNotDisposed();

		return UpdateState(key, out EventDrivenFeedManager _, out FeedState _, out bool _);
	}

	public bool QueryState(DataFeedScheduler2 scheduler)
	{
		AssertIsNotDisposed();

		return UpdateState(scheduler, out EventDrivenFeedManager _, out FeedState _, out bool _);
	}

	public bool UpdateState(DataFeedGroupKey key, out EventDrivenFeedManager feed, out FeedState state, out bool isBlocked)
	{
		AssertIsNotDisposed();

		DataFeedScheduler2 scheduler;
		if (DataFeedMap.GetEntries().TryGetValue(key, out scheduler))
		{
			return UpdateState(scheduler, out feed, out state, out isBlocked);
		}

		// With no scheduler for the key, the outputs report no feed, Enabled and blocked.
		feed = null;
		state = FeedState.NoDataFeedFound;
		isBlocked = true;

		return true;
	}

	public bool UpdateState(DataFeedScheduler2 scheduler, out EventDrivenFeedManager feed, out FeedState state, out bool wasBlocked)
	{
		AssertIsNotDisposed();

		// The blocked flag is read before NextFeedStatus so the change it causes can be detected
		// below.
		wasBlocked = scheduler.IsBlocked();
		state = scheduler.NextFeedStatus();
		feed = scheduler.GetCurrentFeed();

		// On Success the previous feed is handed back before the new one is started; otherwise
		// only a change in the blocked flag triggers the manual handlers.
		if (state == FeedState.RepeatPreviousSetting)
		{
			OnPreviousFeedFinished(scheduler.GetGroupKey(), scheduler.GetPreviousFeed());
			OnCurrentFeedStarted(scheduler.GetGroupKey(), feed);
		}
		else if (!wasBlocked && scheduler.IsBlocked())
			FeedingOnManualEnabled(scheduler.GetGroupKey(), feed);
		else if (wasBlocked && !scheduler.IsBlocked())
			FeedingOnManualDisabled(scheduler.GetGroupKey(), feed);

		// Returns the blocked state after the step, not the one read at the start.
		return scheduler.IsBlocked();
	}

	void FeedingOnManualEnabled(DataFeedGroupKey key, EventDrivenFeedManager feed)
	{
		// Only intraday feeds react to manual toggling; daily feeds are left alone.
		if (feed.DataFeedPluginInfo.DataFeedDataType != DataFeedDataType.Intraday)
			return;

		if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.EventDriven)
			FeedManager.StartFeedPlugins(feed);
		else if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard)
			Scheduler.ResumeTimer(key);
	}

	void FeedingOnManualDisabled(DataFeedGroupKey key, EventDrivenFeedManager feed)
	{
		if (feed.DataFeedPluginInfo.DataFeedDataType != DataFeedDataType.Intraday)
			return;

		if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.EventDriven)
			FeedManager.StopFeedPlugins(feed);
		else if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard)
			Scheduler.PauseTimer(key);
	}

	void OnPreviousFeedFinished(DataFeedGroupKey key, EventDrivenFeedManager feed)
	{
		// Event-driven plugins are restarted only for intraday feeds; task-driven feeds are
		// unregistered whatever their data type.
		if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.EventDriven &&
		    feed.DataFeedPluginInfo.DataFeedDataType == DataFeedDataType.Intraday)
			FeedManager.StartFeedPlugins(feed);
		else if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard)
			Scheduler.Unregister(key);
	}

	void OnCurrentFeedStarted(DataFeedGroupKey key, EventDrivenFeedManager feed)
	{
		if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.EventDriven &&
		    feed.DataFeedPluginInfo.DataFeedDataType == DataFeedDataType.Intraday)
			FeedManager.StopFeedPlugins(feed);
		else if (feed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard)
			Scheduler.Register(key, feed);
	}

	public Dictionary<DataFeedGroupKey, DataFeedScheduler2> GetRouteTable()
	{
		return DataFeedMap.GetEntries();
	}

	void AssertIsNotDisposed()
	{
		if (IsDisposed)
			throw new ObjectDisposedException(GetType().FullName);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Repeated calls do nothing once IsDisposed is set; only the scheduler is disposed here.
	/// </summary>
	void Dispose(bool disposing)
	{
		if (IsDisposed)
			return;

		if (disposing)
		{
			Scheduler.Dispose();
		}

		IsDisposed = true;
	}
}
