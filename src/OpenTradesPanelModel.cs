/*
 * Shows open trades in a pivot grid. The constructor clones the given trade filter, adds an
 * initial-open or currently-open mode filter, registers grid fields and toolbar items, links
 * property watches and subscribes to reload messages. Each layout load takes working copies of the
 * pivot model and of the filter-dialog model, and CreateDataSource builds its filter list from
 * them. It returns the trades tagged with a per-ticker grouping, which OnDataLoaded keeps in
 * tradesByTickerKey. Quote-type changes and ticker reload messages use that grouping to reapply
 * quotes without reloading trades.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.PivotGrid;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade;
using PortfolioManager.UI.Window.SelectTradeFilter;
using Views;

/// <summary>
/// The tag type is the ticker-to-trades grouping that CreateDataSource returns with the trade list
/// and OnDataLoaded stores.
/// </summary>
public sealed class OpenTradesPanelModel : BoundGridWindow<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>> {
  /// <summary>
  /// Set from PivotModel.MakeWorkingCopy in OnLayoutLoaded. CreateDataSource and
  /// ApplyTickerQuotesSettings read the show-all flag, date range and quote type through this, not
  /// through PivotModel.
  /// </summary>
  protected OpenTradesFilter DateFilter;
  /// <summary>
  /// Backs the toolbar controls bound in AddBarItems; LinkEventHandlerWithModel watches its
  /// TickerQuotesType and ShowAll.
  /// </summary>
  protected OpenTradesPivotGridViewPanelModel PivotModel;
  /// <summary>
  /// Reset from tradesFilterModel in OnLayoutLoaded, and applied to a load only while ShowAll is
  /// off.
  /// </summary>
  private TradesFilterSnapshot selectTradeFilterWorkingCopy;
  /// <summary>
  /// Every data load starts from all filters held here: the caller's filters plus one mode filter.
  /// </summary>
  protected TradeFilter TradeFilterSource;
  private readonly TradesFilterModel tradesFilterModel;
  /// <summary>
  /// Null until a load returns a value, and again after each layout load; every quote-update path
  /// checks for null and then does nothing.
  /// </summary>
  private IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> tradesByTickerKey;
  /// <summary>
  /// Created in SetupEventHandler before SubscribeMessages and AddBarItems pass them on; creating
  /// them later would hand those calls null.
  /// </summary>
  private WeakEventHandler<MessageEventArgs> reloadMessageHandler;
  private WeakEventHandler<ItemClickEventArgs> refreshHandler;
  private WeakEventHandler<ItemClickEventArgs> selectTradesFilterHandler;

  // -------------------------------------------------------------------------
  //    Initialization Methods
  // -------------------------------------------------------------------------

  public OpenTradesPanelModel(Window mainWindow, ViewContext2 viewContext, ITradeFilter tradeFilter, bool isInitialOpen) :
    base(
      mainWindow,
      viewContext,
      isInitialOpen ? StringResolver.GetString(-997577644) : StringResolver.GetString(-997577608)) {
    // The mode filter below is added to the clone rather than to tradeFilter itself.
    TradeFilterSource = tradeFilter.Clone();

    // isInitialOpen chooses both the title passed to the base constructor and the mode filter:
    // true gives InitialOpen, false gives CurrentlyOpen.
    if (isInitialOpen) {
      TradeFilterSource.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.InitialOpen));
    }
    else {
      TradeFilterSource.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.CurrentlyOpen));
    }

    // Must exist before the bar items and watches below, which all bind to it.
    PivotModel = new OpenTradesPivotGridViewPanelModel();
    tradesFilterModel = new TradesFilterModel();

    // Runs first because AddBarItems and SubscribeMessages read the handler fields it fills.
    this.SetupEventHandler();


    this.AddDataFieldsToSelector();
    this.AddColumnFieldsToSelector();
    this.AddBarItems();
    this.LinkEventHandlerWithModel();
    // Sets the enabled state once from the current ShowAll; the ShowAll watch added just above
    // handles later changes.
    this.SetFilterButtonMode();


    // The grid becomes the panel content after its fields are registered.
    this.ViewPanelState().ViewContent = this.GetGridContext().GetPivotGrid();


    this.SubscribeMessages();
  }


  private void LinkEventHandlerWithModel() {
    // A quote-type change reapplies quotes to the trades already loaded instead of reloading them.
    // BeginUpdate and EndUpdate bracket the batch. The field is read into a local so the null
    // check and the use see the same dictionary.
    this.GetPropertyChangedLinks().WatchShallow<OpenTradesPivotGridViewPanelModel, TickerQuotesType>(
      this.PivotModel,
      m => m.TickerQuotesType,
      delegate {
        this.GetGridContext().GetPivotGrid().BeginUpdate();

        IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> dict = this.tradesByTickerKey;
        if (dict != null) {
          TickerQuoteUpdater.ApplyTickerQuotesByKey(this.GetHost().GetDataFeedEngine(), dict, this.PivotModel.TickerQuotesType);
        }

        this.GetGridContext().GetPivotGrid().EndUpdate();
      }
    );

    // Keeps the date editors and filter button enabled only while ShowAll is off.
    this.GetPropertyChangedLinks().WatchShallow<OpenTradesPivotGridViewPanelModel, Boolean>(
      this.PivotModel,
      m => m.ShowAll,
      this.SetFilterButtonMode
    );
  }

  private void SubscribeMessages() {
    // ReloadCloseTrades is subscribed but HandleReceivedMessage ignores it; only ReloadOpenTrades and
    // ReloadTicker cause work.
    MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadCloseTrades, this.GetContext(), this.reloadMessageHandler, true);
    MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadOpenTrades, this.GetContext(), this.reloadMessageHandler, true);
    MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTicker, this.GetContext(), this.reloadMessageHandler, true);
  }

  private void SetupEventHandler() {
    this.reloadMessageHandler = new WeakEventHandler<MessageEventArgs>(this.HandleReceivedMessage);

    this.refreshHandler = new WeakEventHandler<ItemClickEventArgs>(
      delegate {
        // Refresh reruns LoadView, which goes through CreateDataSource again.
        this.LoadView();
      }
    );

    this.selectTradesFilterHandler = new WeakEventHandler<ItemClickEventArgs>(
      delegate {
        DialogHelper.ShowOwnedDialog(
          this.GetCurrentSelectTradesFilterWindow,
          this.GetWindow()
        );
      }
    );
  }

  private void AddBarItems() {
    // Items added below name their group by the same resolved string as these first arguments, so
    // the groups are added first.
    this.ViewPanelState().AddBar(StringResolver.GetString(-997584098), StringResolver.GetString(-997584123), 0);
    this.ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 1);
    this.ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

    // Bound to PivotModel.TickerQuotesType; its choices come from the TickerQuotesType enum.
    this.ViewPanelState().AddComboBox(
      StringResolver.GetString(-997584098),
      StringResolver.GetString(-997584824),
      StringResolver.GetString(-997584845),
      typeof(TickerQuotesType),
      this.PivotModel,
      m => m.TickerQuotesType,
      StringResolver.GetString(-997584123)
    );

    this.ViewPanelState().AddCheckBox(
      StringResolver.GetString(-997585709),
      StringResolver.GetString(-997584577),
      StringResolver.GetString(-997584594),
      this.PivotModel,
      m => m.ShowAll,
      StringResolver.GetString(-997585722)
    );

    // The second argument of each date editor and of the filter button is the key
    // SetFilterButtonMode looks up in BarItems.
    this.ViewPanelState().AddDateEdit(
      StringResolver.GetString(-997585709),
      StringResolver.GetString(-997585630),
      StringResolver.GetString(-997585642),
      StringResolver.GetString(-997470788),
      this.PivotModel,
      m => m.BeginDateTime,
      StringResolver.GetString(-997585722)
    );

    this.ViewPanelState().AddDateEdit(
      StringResolver.GetString(-997585709),
      StringResolver.GetString(-997585662),
      StringResolver.GetString(-997585420),
      StringResolver.GetString(-997470788),
      this.PivotModel,
      m => m.EndDateTime,
      StringResolver.GetString(-997585722)
    );

    this.ViewPanelState().AddButton(
      StringResolver.GetString(-997585709),
      StringResolver.GetString(-997585426),
      StringResolver.GetString(-997585460),
      StringResolver.GetString(-997585722),
      StringResolver.GetString(-997585496),
      this.selectTradesFilterHandler
    );

    this.ViewPanelState().AddButton(
      StringResolver.GetString(-997585749),
      StringResolver.GetString(-997585536),
      StringResolver.GetString(-997585766),
      StringResolver.GetString(-997585766),
      StringResolver.GetString(-997584281),
      this.refreshHandler
    );
  }

  /// <summary>
  /// Rows group by instrument type, then by ticker symbol. The data fields read the Value of the
  /// net amounts and profit/loss, and read quantity directly.
  /// </summary>
  private void AddDataFieldsToSelector() {
    this.GetGridContext().AddField(
      StringResolver.GetString(-997576899),
      tb => tb.InstrumentType,
      StringResolver.GetString(-997495482),
      FieldArea.RowArea
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576925),
      tb => tb.Ticker.Symbol,
      StringResolver.GetString(-997515402),
      FieldArea.RowArea
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576939),
      tb => tb.BuyNetAmount.Value,
      StringResolver.GetString(-997581792),
      FieldArea.DataArea
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576707),
      tb => tb.SellNetAmount.Value,
      StringResolver.GetString(-997577682),
      FieldArea.DataArea
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576732),
      tb => tb.ProfitLoss.Value,
      StringResolver.GetString(-997577706),
      FieldArea.DataArea
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576758),
      tb => tb.Quantity,
      StringResolver.GetString(-997507172),
      FieldArea.DataArea
    );
  }

  /// <summary>
  /// Both column fields bind BuyDateTime under the same first string with different captions, one
  /// grouped by quarter and one by year.
  /// </summary>
  private void AddColumnFieldsToSelector() {
    this.GetGridContext().AddField(
      StringResolver.GetString(-997576770),
      tb => tb.BuyDateTime,
      StringResolver.GetString(-997576797),
      FieldArea.ColumnArea,
      FieldGroupInterval.DateQuarter
    );

    this.GetGridContext().AddField(
      StringResolver.GetString(-997576770),
      tb => tb.BuyDateTime,
      StringResolver.GetString(-997576810),
      FieldArea.ColumnArea,
      FieldGroupInterval.DateYear
    );
  }

  protected override void OnLayoutLoaded() {
    base.OnLayoutLoaded();

    // Cleared so that quote updates are skipped until OnDataLoaded stores the grouping of the next
    // load.
    this.tradesByTickerKey = null;
    this.DateFilter         = this.PivotModel.MakeWorkingCopy();

    // The filter dialog edits tradesFilterModel directly; loads read only this snapshot, so
    // dialog edits take effect after the next layout load.
    this.selectTradeFilterWorkingCopy = this.tradesFilterModel.MakeWorkingCopy();
  }

  /// <summary>
  /// Each load builds a new BusinessModelContext and passes ApplyTickerQuotesSettings to it, so the
  /// quote type comes from DateFilter.
  /// </summary>
  protected override OptionalValue<TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>> CreateDataSource() {
    BusinessModelContext dataState = new BusinessModelContext(this.GetHost(), this.ApplyTickerQuotesSettings);

    dataState.TradeFilterList.AddFilterRange(this.TradeFilterSource.AllFilters());

    // With ShowAll off, trades are limited to the DateFilter begin-to-end range and the dialog
    // snapshot's filters are added. With it on, only TradeFilterSource's filters apply.
    if (!this.DateFilter.GetShowAll()) {
      DateRange entryDateTimeRangeFilter = new DateRange(
        this.DateFilter.GetBeginDateTime(),
        this.DateFilter.GetEndDateTime()
      );

      dataState.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(entryDateTimeRangeFilter));
      this.selectTradeFilterWorkingCopy.ApplyFilters(dataState.TradeFilterList);
    }

    // Trades are built in the session user's currency under the assembled filter list.
    TradesList tradesList = new TradesList(dataState, dataState.Session.UserObject.CurrencyObject, dataState.TradeFilterList);
    tradesList.Attach(this.GetDispatcher());


    // The tag is the per-ticker grouping from the context's cache, which OnDataLoaded keeps for
    // later quote updates.
    return new TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>(tradesList.BusinessModels, dataState.BusinessModelCache.GetTickerTrades());
  }

  protected override void OnDataLoaded(OptionalValue<TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>> dataReaderResult) {
    base.OnDataLoaded(dataReaderResult);

    // An empty result leaves the grouping as it was, which is null right after a layout load.
    if (!dataReaderResult.HasValue()) {
      return;
    }

    this.tradesByTickerKey = dataReaderResult.Value.GetTag();
  }


  private void SetFilterButtonMode() {
    // All three items are disabled while ShowAll is on, because CreateDataSource then ignores both
    // the date range and the dialog filters.
    this.ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !this.PivotModel.ShowAll;
    this.ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !this.PivotModel.ShowAll;
    this.ViewPanelState().BarItems[StringResolver.GetString(-997585426)].IsEnabled = !this.PivotModel.ShowAll;
  }

  /// <summary>
  /// Does the same work as the quote-type watch: it reapplies quotes for every loaded ticker inside
  /// one grid update.
  /// </summary>
  private void ReloadTradePrice() {
    this.GetGridContext().GetPivotGrid().BeginUpdate();

    IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> dict = this.tradesByTickerKey;
    if (dict != null) {
      TickerQuoteUpdater.ApplyTickerQuotesByKey(this.GetHost().GetDataFeedEngine(), dict, this.PivotModel.TickerQuotesType);
    }

    this.GetGridContext().GetPivotGrid().EndUpdate();
  }

  /// <summary>
  /// ReloadOpenTrades reruns the whole load, while ReloadTicker only refreshes quotes for one
  /// ticker.
  /// </summary>
  private void HandleReceivedMessage(object sender, MessageEventArgs e) {
    if (e.Message == Views.ReloadRequestType.ReloadOpenTrades) {
      this.LoadView();
      return;
    }

    if (e.Message == Views.ReloadRequestType.ReloadTicker) {
      this.HandleReloadTicker(e);
    }

  }


  private void HandleReloadTicker(MessageEventArgs sentMessage) {
    IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> dict = this.tradesByTickerKey;
    if (dict != null) {
      // The message data is a string array turned into a TickerObjectId, and only that ticker's
      // trades get new quotes. Unlike the full update, no BeginUpdate/EndUpdate is used here.
      TickerQuoteUpdater.ApplyTickerQuotesForKey(this.GetHost().GetDataFeedEngine(), dict, this.PivotModel.TickerQuotesType, TickerObjectId.FromStringArray(sentMessage.Data));
    }
  }

  private void ApplyTickerQuotesSettings(TickerQuotesSettings tickerQuotesSettings) {
    // Passed to BusinessModelContext in CreateDataSource, so the quote type a load uses is
    // DateFilter's, not the live PivotModel's.
    tickerQuotesSettings.SetTickerQuotesType(
      this.DateFilter.GetTickerQuotesType()
    );
  }

  /// <summary>
  /// Creates a new dialog every time it opens, sharing tradesFilterModel so edits persist
  /// between openings.
  /// </summary>
  private Window GetCurrentSelectTradesFilterWindow() {
    return new SelectTradeFilterWindow(
      this.GetHost().GetUserKey(),
      this.tradesFilterModel
    );
  }
}
