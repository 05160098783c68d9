/*
 * Shows closed trades in a pivot grid: instrument type and ticker symbol as rows, buy and sell net
 * amounts, profit/loss and quantity as data, and buy date grouped by quarter and by year as
 * columns. The constructor copies the incoming trade filter, restricts it to closed trades, and
 * then sets up handlers, grid fields, toolbar items and the ShowAll rule before subscribing to
 * reload messages. CreateDataSource reads the snapshots taken in OnLayoutLoaded, so the layout
 * must load before data is built. A refresh click or a reload message both end in LoadView.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.PivotGrid;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade;
using PortfolioManager.UI.Window.SelectTradeFilter;
using Views;

public sealed class ClosedTradesPivotPanel : BoundGridWindow<TradeBase, InstanceHolder>
{
	/// <summary>
	/// Holds ShowAll and the begin and end dates bound to the toolbar check box and date edits.
	/// </summary>
	protected ClosedTradesPivotGridViewPanelModel PivotModel;
	/// <summary>
	/// Working copy of PivotModel, assigned in OnLayoutLoaded and read in CreateDataSource.
	/// </summary>
	protected ClosedTradesFilter DateFilter;
	private readonly TradesFilterModel TradesFilterModel;
	/// <summary>
	/// Working copy of TradesFilterModel, the model the filter dialog edits.
	/// </summary>
	private TradesFilterSnapshot workingTradesFilter;
	protected TradeFilter TradeFilterSelector;

	/// <summary>
	/// Created in InitEventHandler, which runs before InitBarItems and SubscribeMessages so that
	/// they receive these handlers instead of null.
	/// </summary>
	private WeakEventHandler<MessageEventArgs> messageReceivedEvent;
	private WeakEventHandler<ItemClickEventArgs> onRefreshClickEvent;
	private WeakEventHandler<ItemClickEventArgs> onClearFilterClickEvent;

	public ClosedTradesPivotPanel(Window window, ViewContext2 context, ITradeFilter tradeFilter)
		: base(window, context, StringResolver.GetString(-997576858))
	{
		// The closed-mode source filter is added to the clone returned here, not to the passed-in
		// tradeFilter.
		TradeFilterSelector = tradeFilter.Clone();
		TradeFilterSelector.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.Closed));

		PivotModel = new ClosedTradesPivotGridViewPanelModel();

		TradesFilterModel = new TradesFilterModel();

		InitEventHandler();
		InitDataSources();
		// Bar items must exist before UpdateFilterEnableMode, which looks them up by key in
		// BarItems.
		InitBarItems();
		InitRules();
		UpdateFilterEnableMode();

		ViewPanelState().ViewContent = GetGridContext().GetPivotGrid();

		SubscribeMessages();
	}

	private void InitRules()
	{
		// ShowAll Mode:

		var linker = GetPropertyChangedLinks();
		// Re-runs UpdateFilterEnableMode whenever ShowAll changes, so toolbar enabling follows the
		// check box.
		linker.WatchShallow(PivotModel, x => x.ShowAll, UpdateFilterEnableMode);
	}

	private void InitBarItems()
	{
		// Both bars are added first because every later item names one of these bars as its
		// parent.
		ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 1);
		ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

		ViewPanelState().AddCheckBox(StringResolver.GetString(-997585709), StringResolver.GetString(-997584577), StringResolver.GetString(-997584594),
			PivotModel, x => x.ShowAll, StringResolver.GetString(-997585722));
		ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585630), StringResolver.GetString(-997585642), StringResolver.GetString(-997470788),
			PivotModel, x => x.BeginDateTime, StringResolver.GetString(-997585722));
		ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585662), StringResolver.GetString(-997585420), StringResolver.GetString(-997470788),
			PivotModel, x => x.EndDateTime, StringResolver.GetString(-997585722));

		// This button's key is one of the three that UpdateFilterEnableMode disables while ShowAll
		// is set.
		ViewPanelState().AddButton(StringResolver.GetString(-997585709), StringResolver.GetString(-997585426), StringResolver.GetString(-997585460),
			StringResolver.GetString(-997585722), StringResolver.GetString(-997585496), onClearFilterClickEvent);
		ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536), StringResolver.GetString(-997585766),
			StringResolver.GetString(-997585766), StringResolver.GetString(-997584281), onRefreshClickEvent);
	}

	private void SubscribeMessages()
	{
		// Reload requests of type ReloadCloseTrades for this panel's context reach
		// OnMessageReceived.
		MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadCloseTrades, GetContext(), messageReceivedEvent, true);
	}

	private void InitEventHandler()
	{
		messageReceivedEvent = new WeakEventHandler<MessageEventArgs>(OnMessageReceived);

		onRefreshClickEvent = new WeakEventHandler<ItemClickEventArgs>((sender, arg) =>
		{
			LoadView();
		});

		onClearFilterClickEvent = new WeakEventHandler<ItemClickEventArgs>((sender, arg) =>
		{
			// The dialog receives TradesFilterModel, the model whose working copy is applied in
			// CreateDataSource.
			DialogHelper.ShowOwnedDialog(() => new SelectTradeFilterWindow(GetHost().GetUserKey(), TradesFilterModel), GetWindow());
		});
	}

	private void InitDataSources()
	{
		GetGridContext().AddField(StringResolver.GetString(-997576899), trade => trade.InstrumentType, StringResolver.GetString(-997495482), FieldArea.RowArea);
		GetGridContext().AddField(StringResolver.GetString(-997576925), trade => trade.Ticker.Symbol, StringResolver.GetString(-997515402), FieldArea.RowArea);
		GetGridContext().AddField(StringResolver.GetString(-997576939), trade => trade.BuyNetAmount.Value, StringResolver.GetString(-997581792), FieldArea.DataArea);
		GetGridContext().AddField(StringResolver.GetString(-997576707), trade => trade.SellNetAmount.Value, StringResolver.GetString(-997581801), FieldArea.DataArea);
		GetGridContext().AddField(StringResolver.GetString(-997576732), trade => trade.ProfitLoss.Value, StringResolver.GetString(-997581698), FieldArea.DataArea);
		GetGridContext().AddField(StringResolver.GetString(-997576758), trade => trade.Quantity, StringResolver.GetString(-997507172), FieldArea.DataArea);
		// BuyDateTime is added twice with different group intervals, giving a quarter level and a
		// year level in the column area.
		GetGridContext().AddField(StringResolver.GetString(-997576770), trade => trade.BuyDateTime, StringResolver.GetString(-997576797), FieldArea.ColumnArea, FieldGroupInterval.DateQuarter);
		GetGridContext().AddField(StringResolver.GetString(-997576770), trade => trade.BuyDateTime, StringResolver.GetString(-997576810), FieldArea.ColumnArea, FieldGroupInterval.DateYear);
	}

	protected override void OnLayoutLoaded()
	{
		base.OnLayoutLoaded();

		// Taken after the base layout has loaded; until then DateFilter is null and
		// CreateDataSource would fail on it.
		DateFilter = PivotModel.MakeWorkingCopy();
		workingTradesFilter = TradesFilterModel.MakeWorkingCopy();
	}

	protected override OptionalValue<TaggedList<TradeBase, InstanceHolder>> CreateDataSource()
	{
		var context = new BusinessModelContext(GetHost());

		context.TradeFilterList.AddFilterRange(TradeFilterSelector.AllFilters());

		// With ShowAll set, only the cloned selector filters apply, so both the date range and the
		// dialog's trade filters are skipped.
		if (!DateFilter.GetShowAll())
		{
			var dateRange = new DateRange(DateFilter.GetBeginDate(), DateFilter.GetEndDate());
			context.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateRange));

			// Dialog filters join the same list after the date range filter, so both narrow the
			// query together.
			workingTradesFilter.ApplyFilters(context.TradeFilterList);
		}

		var tradeList = new TradesList(context, context.Session.UserObject.CurrencyObject, context.TradeFilterList);
		tradeList.Attach(GetDispatcher());

		return new TaggedList<TradeBase, InstanceHolder>(tradeList.BusinessModels, InstanceHolder.GetInstance());
	}

	private void UpdateFilterEnableMode()
	{
		// Disabled while ShowAll is set, since the date range and trade filter are then ignored.
		ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !PivotModel.ShowAll;
		ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !PivotModel.ShowAll;
		ViewPanelState().BarItems[StringResolver.GetString(-997585426)].IsEnabled = !PivotModel.ShowAll;
	}

	private void OnMessageReceived(object sender, MessageEventArgs arg)
	{
		// Every reload message rebuilds the view the same way as the refresh button.
		LoadView();
	}
}
