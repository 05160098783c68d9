/*
 * Sets up, starts, stops and initializes the event-driven data feed plugins listed in a lookup
 * table of feed schedulers for one user. InitializeFeeds visits each entry's current feed and then
 * its pending feeds. For event-driven managers, each feed plugin is asked to fetch the date ranges
 * that the host's ticker map reports as missing for the end-of-day, realtime or tick service.
 * StartIntradayFeeds, StopIntradayFeeds and InitializeDailyFeeds act only on the current feed of
 * entries that pass the same filter: not blocked, not manual, event-driven, and of the matching
 * data type. The per-manager methods keep going past a failing feed: they log the error, push it
 * to the host's engine messages and return false.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.EventDriven;
using PortfolioManager.DatabaseModel;

#endregion

public sealed class DataFeedManager : UserViewModelBase
{
	public DataFeedManager(ModelKey<UserObject> user, System.Windows.Threading.Dispatcher dispatcher, IDataFeedHost host) : base(host, user, dispatcher)
	{
	}

	/// <summary>
	/// Unlike the start, stop and daily methods below, this checks neither the blocked nor the
	/// manual flag, so every entry's feeds are processed.
	/// </summary>
	public void InitializeFeeds(LookupTable lookupTable)
	{
		foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> a in lookupTable.GetEntries())
		{
			ExecutePluginStartUp(a.Value.GetCurrentFeed());

			foreach (EventDrivenFeedManager pendingFeed in a.Value.GetPendingFeeds())
			{
				ExecutePluginStartUp(pendingFeed);
			}
		}
	}

	private void ExecutePluginStartUp(EventDrivenFeedManager a)
	{
		// Managers of any other execution mode are skipped whole, so only event-driven plugins are
		// asked to fetch data.
		if (a.DataFeedPluginInfo.DataFeedPluginType != ExecutionMode.EventDriven)
		{
			return;
		}

		foreach (DataFeedBase item in a.GetFeeds())
		{
			CreateEventDataFeed(item);
		}

		return;
	}

	/// <summary>
	/// The cast to EventDrivenFeedPlugin throws InvalidCastException for a feed of another type
	/// before any ticker is visited.
	/// </summary>
	private void CreateEventDataFeed(DataFeedBase dataFeedBase)
	{
		var eventDrivenFeed = (EventDrivenFeedPlugin)dataFeedBase;
		var dataFeedBaseType = eventDrivenFeed.GetType();

		IEnumerable<KeyValuePair<TickerObjectId, ClientContext>> a0s;
		// With market info present, only host map entries whose context equals the feed's market
		// key are visited; without it, every ticker in the map is.
		if (eventDrivenFeed.MarketInfo.HasValue())
		{
			a0s = GetHost().GetDataFeedMap().
				Where(a => (ModelKey<MarketObject>)a.Value.GetContext() == (ModelKey<MarketObject>)eventDrivenFeed.MarketInfo.Value.MarketKey);
		}
		else
		{
			a0s = GetHost().GetDataFeedMap();
		}

		foreach (KeyValuePair<TickerObjectId, ClientContext> item in a0s)
		{
			var tickerDataSource = item.Value.GetChannel();
			var serviceContainer = item.Value.GetSession();

			// The feed's subclass picks which service gates it and which quote set supplies the
			// base rate: the end-of-day, realtime or tick service and quotes alike.
			if (dataFeedBaseType.IsSubclassOf(typeof(EndOfDayDataFeedBase)) == true)
			{
				// IsSubclassOf is strict and the three checks run in this order, so the first base
				// class the runtime type derives from chooses the service and quote set. When that
				// service's IsFlagged is false, the ticker gets no fetch.
				if (serviceContainer.GetEndOfDayService().IsFlagged())
				{
					var ratePair = tickerDataSource.GetEndOfDayQuotes().GetDateRange();

					// The quotes' base rate goes to GetMissingRanges as a time validator, and each
					// returned range becomes one FetchData call for this ticker with the range's
					// start and end dates.
					foreach (ITimeValidator subscribedEventItem in
						serviceContainer.GetEndOfDayService().GetMissingRanges((ITimeValidator)ratePair.GetBaseRate()))
					{
						// Ranges for which IsOrdered(true) is false are skipped without a fetch.
						if (subscribedEventItem.IsOrdered(true) == true)
						{
							eventDrivenFeed.FetchData(
								item.Key,
								tickerDataSource.GetTickerSource(),
								subscribedEventItem.StartDate.Value,
								subscribedEventItem.EndDate.Value);
						}
					}
				}
			}
			else if (dataFeedBaseType.IsSubclassOf(typeof(RealtimeDataFeedBase)) == true)
			{
				if (serviceContainer.GetRealtimeService().IsFlagged())
				{
					var ratePair = tickerDataSource.GetRealtimeQuotes().GetDateRange();

					foreach (ITimeValidator subscribedEventItem in
						serviceContainer.GetRealtimeService().GetMissingRanges((ITimeValidator)ratePair.GetBaseRate()))
					{
						if (subscribedEventItem.IsOrdered(true) == true)
						{
							eventDrivenFeed.FetchData(
								item.Key,
								tickerDataSource.GetTickerSource(),
								subscribedEventItem.StartDate.Value,
								subscribedEventItem.EndDate.Value);
						}
					}
				}
			}
			else if (dataFeedBaseType.IsSubclassOf(typeof(TickDataFeedBase)) == true)
			{
				if (serviceContainer.GetTickService().IsFlagged())
				{
					var ratePair = tickerDataSource.GetTickQuotes().GetDateRange();

					foreach (ITimeValidator subscribedEventItem in
						serviceContainer.GetTickService().GetMissingRanges((ITimeValidator)ratePair.GetBaseRate()))
					{
						if (subscribedEventItem.IsOrdered(true) == true)
						{
							eventDrivenFeed.FetchData(
								item.Key,
								tickerDataSource.GetTickerSource(),
								subscribedEventItem.StartDate.Value,
								subscribedEventItem.EndDate.Value);
						}
					}
				}
			}
			else
			{
				// A feed type deriving from none of the three bases ends the whole loop with an
				// exception, so tickers later in the map are not fetched.
				throw new Exception(string.Format(StringResolver.GetString(-997522085),
					StringResolver.GetString(-997514104),
					dataFeedBaseType));
			}
		}
	}

	/// <summary>
	/// Only the current feed is started here; pending feeds of the same entry are left alone.
	/// </summary>
	public void StartIntradayFeeds(LookupTable lookupTable)
	{
		foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> a in lookupTable.GetEntries())
		{
			if (a.Value.IsBlocked())
			{
				continue;
			}

			if (a.Value.IsManual == false &&
				a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedPluginType ==
				(ExecutionMode.EventDriven) &&
				(a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedDataType ==
				DataFeedDataType.Intraday))
			{
				StartFeedPlugins(
					a.Value.GetCurrentFeed());
			}
		}
	}

	/// <summary>
	/// The filter is the same as in StartIntradayFeeds, so this acts on the same current feeds that
	/// method starts.
	/// </summary>
	public void StopIntradayFeeds(LookupTable lookupTable)
	{
		foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> a in lookupTable.GetEntries())
		{
			if (a.Value.IsBlocked())
			{
				continue;
			}

			if (a.Value.IsManual == false &&
				a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedPluginType ==
				(ExecutionMode.EventDriven) &&
				(a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedDataType ==
				DataFeedDataType.Intraday))
			{
				StopFeedPlugins(
					a.Value.GetCurrentFeed());
			}
		}
	}

	/// <summary>
	/// The foreach casts each feed to IntradayDataSource outside the try, so a feed of another type
	/// throws InvalidCastException out of this method instead of being logged.
	/// </summary>
	public bool StartFeedPlugins(EventDrivenFeedManager feedManager)
	{
		// This flag turns false on the first failure, but the loop still tries the remaining
		// feeds.
		bool isSucceed = true;

		foreach (IntradayDataSource item in feedManager.GetFeeds())
		{
			{
				try
				{
					item.StartFeed();
				}
				catch (Exception ex)
				{
					string dataFeedPluginName = feedManager.DataFeedPluginInfo.Name;

					string errorMessage = string.Format("Data feed engine failed to migrate automated intraday: {0}",
						dataFeedPluginName);

					GetLogWriter().LogError(
						errorMessage,
						ex,
						GetType().ToString(),
						"MigrateAutomatedEodAndIntraday",
						179);

					// Besides the log entry, the error is pushed to the host's engine messages.
					GetHost().DataFeedEngineMessages.PushError(errorMessage);
					isSucceed = false;
				}
			}

		}
		return isSucceed;
	}

	/// <summary>
	/// Same pattern as StartFeedPlugins, calling StopFeed on each feed.
	/// </summary>
	public bool StopFeedPlugins(EventDrivenFeedManager feedManager)
	{
		bool isSucceed = true;

		foreach (IntradayDataSource item in feedManager.GetFeeds())
		{
			{
				try
				{
					item.StopFeed();
				}
				catch (Exception ex)
				{
					string dataFeedPluginName = feedManager.DataFeedPluginInfo.Name;

					string errorMessage = string.Format("Data feed engine failed to populate if event driven intraday: {0}",
						dataFeedPluginName);

					GetLogWriter().LogError(
						errorMessage,
						ex,
						GetType().ToString(),
						"PopulateIfEventDrivenIntradayDataFeed",
						209);

					GetHost().DataFeedEngineMessages.PushError(errorMessage);
					isSucceed = false;
				}
			}

		}
		return isSucceed;
	}

	/// <summary>
	/// Same filter as the intraday methods, but it selects Historical current feeds and initializes
	/// them.
	/// </summary>
	public void InitializeDailyFeeds(LookupTable lookupTable)
	{
		foreach (KeyValuePair<DataFeedGroupKey, DataFeedScheduler2> a in lookupTable.GetEntries())
		{
			if (a.Value.IsBlocked())
			{
				continue;
			}

			if (a.Value.IsManual == false &&
				a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedPluginType ==
				(ExecutionMode.EventDriven) &&
				(a.Value.GetCurrentFeed().DataFeedPluginInfo.DataFeedDataType ==
				DataFeedDataType.Historical))
			{
				InitializeDailyFeedPlugins(
					a.Value.GetCurrentFeed());
			}
		}
	}

	/// <summary>
	/// Each feed is cast to HistoricalFeedBase by the foreach and initialized. As in
	/// StartFeedPlugins, failures are logged and reported and the loop goes on.
	/// </summary>
	public bool InitializeDailyFeedPlugins(EventDrivenFeedManager feedManager)
	{
		bool isSucceed = true;

		foreach (HistoricalFeedBase item in feedManager.GetFeeds())
		{
			{
				try
				{
					item.Initialize();
				}
				catch (Exception ex)
				{
					string dataFeedPluginName = feedManager.DataFeedPluginInfo.Name;

					string errorMessage = string.Format("Data feed engine failed to populate event and intraday data feed: {0}",
						dataFeedPluginName);

					GetLogWriter().LogError(
						errorMessage,
						ex,
						GetType().ToString(),
						StringResolver.GetString(-997512635),
						254);

					GetHost().DataFeedEngineMessages.PushError(errorMessage);
					isSucceed = false;
				}
			}
		}
		return isSucceed;
	}

	/// <summary>
	/// The cast depends on the manager's data type. Historical feeds are initialized, and any other
	/// type is Reset as IntradayDataSource. Because the cast happens inside the try, a type
	/// mismatch is logged and reported instead of escaping.
	/// </summary>
	public bool StartAllFeedPlugins(EventDrivenFeedManager feedManager)
	{
		bool isSucceed = true;

		foreach (DataFeedBase item in feedManager.GetFeeds())
		{
			{
				try
				{
					if (feedManager.DataFeedPluginInfo.DataFeedDataType == DataFeedDataType.Historical)
					{
						((HistoricalFeedBase)item).Initialize();
					}
					else
					{
						((IntradayDataSource)item).Reset();
					}
				}
				catch (Exception ex)
				{
					string dataFeedPluginName = feedManager.DataFeedPluginInfo.Name;

					string errorMessage = string.Format("Data feed engine failed to populate event and intraday data feed: {0}",
						dataFeedPluginName);

					GetLogWriter().LogError(
						errorMessage,
						ex,
						GetType().ToString(),
						StringResolver.GetString(-997514161),
						290);

					GetHost().DataFeedEngineMessages.PushError(errorMessage);
					isSucceed = false;
				}
			}
		}
		return isSucceed;
	}
}
