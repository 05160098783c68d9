/*
 * Builds and holds the pool of data feed instances for one feed group from the plugin info and
 * settings handed to the constructor. The constructor calls UpdateDataFeed, which stores both and
 * branches on the plugin's execution mode. Standard plugins get a pool topped up or cut back
 * toward the MaxThreads setting. Event-driven plugins get a single feed whose error, warning and
 * quote events are wired to the host. A shared counter, advanced atomically by NextSequence and
 * overwritten by warnings or ResetSequence, is compared with error codes to decide when to queue a
 * pool update command.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.EventDriven;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

public sealed class EventDrivenFeedManager : ContextBase
{
	private readonly DataFeedGroupKey m_DataFeedGroupKey;
	private DataFeedPluginInfo m_DataFeedPluginInfo;
	private IDataFeedSettings m_DataFeedSettings;
	/// <summary>
	/// Returned as-is by GetFeeds, so callers add to and take from this same bag.
	/// </summary>
	private readonly ConcurrentBag<DataFeedBase> m_DataFeedsInUse;
	/// <summary>
	/// Shared by the feed event handlers and the public sequence methods.
	/// </summary>
	private int m_DataFeedIdCounter;
	private DateTime m_LastBarLoadedDate;

	public EventDrivenFeedManager(IDataFeedHost dataFeedHost, DataFeedGroupKey dataFeedGroupKey, DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings) : base(dataFeedHost) {
		m_DataFeedGroupKey = dataFeedGroupKey;
		m_DataFeedsInUse = new ConcurrentBag<DataFeedBase>();
		// GetHost() is passed to UpdateDataFeed as the host that the event handlers capture.
		UpdateDataFeed(GetHost(), dataFeedPluginInfo, dataFeedSettings);
	}

	public DataFeedPluginInfo DataFeedPluginInfo {
		get { return m_DataFeedPluginInfo; }
		private set { m_DataFeedPluginInfo = value; }
	}

	public IDataFeedSettings DataFeedSettings {
		get { return m_DataFeedSettings; }
		private set { m_DataFeedSettings = value; }
	}

	public ConcurrentBag<DataFeedBase> GetFeeds()
	{
		return m_DataFeedsInUse;
	}

	public int GetSequence()
	{
		return m_DataFeedIdCounter;
	}

	public DateTime GetLastReceived()
	{
		return m_LastBarLoadedDate;
	}

	public void SetLastReceived(DateTime lastBarLoadedDate)
	{
		m_LastBarLoadedDate = lastBarLoadedDate;
	}

	private void UpdateDataFeed(IDataFeedHost dataFeedHost, DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings) {
		DataFeedPluginInfo = dataFeedPluginInfo;
		DataFeedSettings = dataFeedSettings;

		// Any mode other than these two throws, after the info and settings have already been
		// stored.
		if(dataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard) {
			UpdateSynchronousDataFeed(dataFeedPluginInfo, dataFeedSettings);
			return;
		}
		if(dataFeedPluginInfo.DataFeedPluginType == ExecutionMode.EventDriven) {
			UpdateEventDrivenDataFeed(dataFeedHost, dataFeedPluginInfo, dataFeedSettings);
			return;
		}
		throw new Exception("Error: m_IDataFeed is of wrong type: " + dataFeedPluginInfo.DataFeedPluginType);
	}

	private void UpdateEventDrivenDataFeed(IDataFeedHost dataFeedHost, DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings)
	{
		// A feed is created only when the bag is empty; otherwise the new settings are just
		// reapplied to the existing feeds below.
		if(GetFeeds().Count == 0) {
			EventDrivenFeedPlugin dataFeedBase = (EventDrivenFeedPlugin)dataFeedPluginInfo.CreateDataFeed<DataFeedBase>(dataFeedSettings);
			dataFeedBase.AddErrorHandler((caller, e) => {
				dataFeedHost.DataFeedEngineMessages.PushError(e.Message());
				// Every error advances the counter by one and queues a pool update once the error
				// code reaches the new value: counter 2 and code 3 gives 3 >= 3, so it queues;
				// code 2 gives 2 < 3, so it does not.
				int numberOfRequestAttempts = NextSequence();
				if(e.Code() >= numberOfRequestAttempts) {
					var command = EngineCommand.CreateFeedInstancePoolUpdate(m_DataFeedGroupKey);
					dataFeedHost.GetCommandQueue().Enqueue(command);
				}
			});
			dataFeedBase.AddWarningHandler((caller, e) => {
				dataFeedHost.DataFeedEngineMessages.PushWarning(e.Message());
				// A warning replaces the counter with its code and always queues a pool update.
				SetDataFeedIdCounter(e.Code());
				var command = EngineCommand.CreateFeedInstancePoolUpdate(m_DataFeedGroupKey);
				dataFeedHost.GetCommandQueue().Enqueue(command);
			});
			Type dataFeedType = dataFeedBase.GetType();
			// IsSubclassOf is strict and the first match wins; the feed is added to the bag only
			// after one quote event is hooked, so an unmatched type throws and leaves the bag
			// empty.
			if(dataFeedType.IsSubclassOf(typeof(EndOfDayDataFeedBase))) {
				((EndOfDayDataFeedBase)dataFeedBase).EndOfDayQuotesReceived += dataFeedHost.OnEndOfDayDataReceived;
			} else if(dataFeedType.IsSubclassOf(typeof(RealtimeDataFeedBase))) {
				((RealtimeDataFeedBase)dataFeedBase).RealtimeQuotesReceived += dataFeedHost.OnRealtimeQuotesReceived;
			} else if(dataFeedType.IsSubclassOf(typeof(TickDataFeedBase))) {
				((TickDataFeedBase)dataFeedBase).TickQuotesReceived += dataFeedHost.OnTickQuotesReceived;
			} else {
				throw new Exception(string.Format("Error: dataFeedBase is of wrong type: {0} Type: {1}", "DataFeedBase", dataFeedType));
			}
			GetFeeds().Add(dataFeedBase);
			return;
		}

		foreach(DataFeedBase dataFeedBase in GetFeeds()) {
			dataFeedSettings.RestoreSettings(dataFeedBase);
		}
	}

	private void UpdateSynchronousDataFeed(DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings)
	{
		// The property already holds the settings passed in, because UpdateDataFeed assigned it
		// before branching.
		int numberOfThreads = DataFeedSettings.CommonSettings.MaxThreads;
		if (GetFeeds().Count > numberOfThreads) {
			// The loop re-reads Count as TryTake shrinks it: with 6 feeds and MaxThreads 4 it
			// takes three (stopping at i 3, Count 3), and the refill below adds one back.
			for(int i = 0 ; i < GetFeeds().Count ; i++) {
				DataFeedBase d;
				if(!GetFeeds().TryTake(out d)) {
					GetLogWriter().LogInfo("Error", "Error: Dispose method failed", "DataFeedRequester", 152);
				}
			}
		}

		// Surviving feeds get the settings reapplied; feeds created below receive them through
		// CreateDataFeed.
		foreach(DataFeedBase dataFeedBase in GetFeeds()) {
			dataFeedSettings.RestoreSettings(dataFeedBase);
		}

		// Zero or negative when the pool is already full, so no feed is created.
		int missingDataFeeds = numberOfThreads - GetFeeds().Count;
		for (int i = 0 ; i < missingDataFeeds ; i++) {
			DataFeedBase dataFeedBase = dataFeedPluginInfo.CreateDataFeed<DataFeedBase>(dataFeedSettings);
			GetFeeds().Add(dataFeedBase);
		}
	}

	public int NextSequence()
	{
		// Atomic increment that returns the new value, which the error handler compares with the
		// error code.
		return Interlocked.Increment(ref m_DataFeedIdCounter);
	}

	private void SetDataFeedIdCounter(int dataFeedIdCounter)
	{
		m_DataFeedIdCounter = dataFeedIdCounter;
	}

	public void ResetSequence()
	{
		// After a reset the next NextSequence returns 1.
		SetDataFeedIdCounter(0);
	}
}
