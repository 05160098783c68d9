/*
 * Shows trades, either initially opened or currently open, in a grid with a ribbon and a row
 * context menu whose actions act on the selected trade: delete, show splits, view, edit, close,
 * dividend and trust distribution. The constructor fixes a base filter, wires shared weak handlers
 * into both the menu and the ribbon, defines the columns, and subscribes to reload messages. A
 * load takes working copies of the panel and filter models in OnAfterSaveOriginal;
 * CreateDataSource then builds the trade list from them, and OnDataLoading keeps the
 * ticker-to-trades map that came with it. That map lets a change of quote type, or a single-ticker
 * reload message, push new quotes into the loaded trades without a full reload.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Trade;
using PortfolioManager.UI.Window.SelectTradeFilter;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Views;

public sealed partial class OpenTradesGridPanel : GridWindowBase<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>
{
    /// <summary>
    /// The caller's filter after Clone, plus the open-mode filter added in the constructor; every
    /// load adds all of its filters, whatever the ribbon settings.
    /// </summary>
    private readonly TradeFilter tradeFilter;

    /// <summary>
    /// Live model behind the ribbon's quote-type combo box, ShowAll check box and date edits; its
    /// ShowAll and TickerQuotesType changes are watched in SetupPropertyChangedLinks.
    /// </summary>
    private readonly OpenTradesGridViewPanelModel tradesGridViewPanelModel;

    /// <summary>
    /// Taken from the live model in OnAfterSaveOriginal; CreateDataSource and
    /// ApplyTickerQuotesSettings read this rather than the live model, so it must be set before
    /// either runs.
    /// </summary>
    private OpenTradesSnapshot workingCopyTradesGridViewPanelModel;

    /// <summary>
    /// Passed to SelectTradeFilterWindow for editing; loads read it only through the working copy
    /// below.
    /// </summary>
    private readonly TradesFilterModel tradesFilterModel;

    /// <summary>
    /// Working copy of the filter model; its filters reach the query only when ShowAll is off.
    /// </summary>
    private TradesFilterSnapshot workingCopyTradesFilterModel;

    /// <summary>
    /// Ticker key to trades of the last load, taken from the data source tag; null before the first
    /// load and between OnAfterSaveOriginal and OnDataLoading, and the quote updates skip work
    /// while it is null.
    /// </summary>
    private IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> tradesByTicker;

    /// <summary>
    /// These handler fields are null until SetupEventHandlers runs, so it has to come before
    /// SubscribeToMessages, SetupRowCellMenu and SetupBar, which pass them on.
    /// </summary>
    private WeakEventHandler<MessageEventArgs> WeakEventMessageReceivedEventHandler;

    /// <summary>
    /// Each item handler below is shared by a row menu item and a ribbon button, so both run the
    /// same code against the grid's SelectedItem.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuDeleteTradeItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuEditTradeItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuRowCellItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuQueryBuilderItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuCloseTradeItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuDividendItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventContextMenuTrustDistributionItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventReloadItemClickEventHandler;

    private WeakEventHandler<ItemClickEventArgs> WeakEventSelectTradeFilterItemClickEventHandler;

    /// <summary>
    /// initiallyOpenedTradesOnly chooses both the panel title resource and which open-mode filter
    /// is added to the base filter.
    /// </summary>
    public OpenTradesGridPanel(Window ownerWindow, ViewContext2 viewContext, ITradeFilter tradeFilter, bool initiallyOpenedTradesOnly)
        : base(ownerWindow, viewContext, initiallyOpenedTradesOnly ? StringResolver.GetString(-997580685) : StringResolver.GetString(-997579865))
    {
        // The mode filter is added to the result of Clone, not to the passed filter object.
        this.tradeFilter = tradeFilter.Clone();
        // True limits the base filter to InitialOpen mode; false limits it to CurrentlyOpen mode.
        if (initiallyOpenedTradesOnly)
        {
            this.tradeFilter.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.InitialOpen));
        }
        else
        {
            this.tradeFilter.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.CurrentlyOpen));
        }

        tradesGridViewPanelModel = new OpenTradesGridViewPanelModel();

        tradesFilterModel = new TradesFilterModel();

        // Order matters: the menu and bar take the handler fields, and UpdateRibbonStatus indexes
        // BarItems by keys that only exist once SetupBar has added them.
        SetupEventHandlers();
        SetupColumns();
        SetupRowCellMenu();
        SetupBar();
        SetupPropertyChangedLinks();
        UpdateRibbonStatus();

        // Built after SetupColumns so the trade view is created from a grid model that already has
        // its columns.
        ViewPanelState().ViewContent = TradeWindowOpener.CreateTradeView(GetGridModel());

        // Subscribed last, once the message handler exists and the view is in place.
        SubscribeToMessages();
    }

    private void SetupPropertyChangedLinks()
    {
        // Toggling ShowAll only changes which ribbon items are enabled; changing the quote type
        // re-applies quotes to the loaded trades without reloading them.
        GetPropertyChangedLinks().WatchShallow(tradesGridViewPanelModel, obj => obj.ShowAll, UpdateRibbonStatus);
        GetPropertyChangedLinks().WatchShallow(tradesGridViewPanelModel, obj => obj.TickerQuotesType, RefreshTickerQuotes);
        // The enable-status callback runs only while HasSelectedItem is true, which is why
        // UpdateSplitItems can read SelectedItem without a null check.
        GetPropertyChangedLinks().WatchShallow(GetGridModel(), obj => obj.SelectedItem, HasSelectedItem, UpdateSplitItems);
    }

    private void SubscribeToMessages()
    {
        // The four reload types subscribed here are the only ones OnReloadMessage distinguishes;
        // any other message would be ignored there.
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadOpenTrades, GetContext(), WeakEventMessageReceivedEventHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadCloseTrades, GetContext(), WeakEventMessageReceivedEventHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTickers, GetContext(), WeakEventMessageReceivedEventHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTicker, GetContext(), WeakEventMessageReceivedEventHandler, true);
    }

    private void SetupEventHandlers()
    {
        WeakEventMessageReceivedEventHandler = new WeakEventHandler<MessageEventArgs>(OnReloadMessage);

        WeakEventContextMenuDeleteTradeItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>(OnDeleteTradeItemClick);

        // Validates the selection, then opens the open-trade editor for the selected trade's typed
        // key.
        WeakEventContextMenuEditTradeItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                TradeBase selectedItem = GetGridModel().SelectedItem;

                TradeWindowOpener.ShowOpenTradeEditor(GetWindow(), GetHost(), selectedItem.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
            }
        });

        WeakEventContextMenuRowCellItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>(OnRowCellItemClick);

        // Shows the split query for the selected trade; UpdateSplitItems enables this action only
        // for trades that have been split.
        WeakEventContextMenuQueryBuilderItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                OpenTradeQueryBuilder.ShowSplits(GetGridModel().SelectedItem.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
            }
        });

        // Opens the close window that matches the concrete kind of the selected open trade.
        WeakEventContextMenuCloseTradeItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                TradeBase selectedItem = GetGridModel().SelectedItem;

                ShowCloseTradeWindow(selectedItem.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
            }
        });

        WeakEventContextMenuDividendItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>(OnDividendItemClick);

        WeakEventContextMenuTrustDistributionItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>(OnTrustDistributionItemClick);

        // Runs a full reload through LoadView, so the data source is rebuilt.
        WeakEventReloadItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => {
            LoadView();
        });

        // The dialog edits tradesFilterModel; CreateDataSource uses those filters only through the
        // working copy taken in OnAfterSaveOriginal.
        WeakEventSelectTradeFilterItemClickEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => {
            DialogHelper.ShowOwnedDialog(() => new SelectTradeFilterWindow(GetHost().GetUserKey(), tradesFilterModel), GetWindow());
        });
    }

    private void SetupRowCellMenu()
    {
        // The first resolved string of each item is the key later used to look it up in
        // RowCellMenuBarItems, as UpdateSplitItems does for the query builder item.
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997582383), StringResolver.GetString(-997582408), StringResolver.GetString(-997584943), WeakEventContextMenuDeleteTradeItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581195), StringResolver.GetString(-997581210), StringResolver.GetString(-997581239), WeakEventContextMenuQueryBuilderItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997580723), StringResolver.GetString(-997580755), StringResolver.GetString(-997581087), WeakEventContextMenuRowCellItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581127), StringResolver.GetString(-997581138), StringResolver.GetString(-997581164), WeakEventContextMenuEditTradeItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997580787), StringResolver.GetString(-997519047), StringResolver.GetString(-997580999), WeakEventContextMenuCloseTradeItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581893), StringResolver.GetString(-997581906), StringResolver.GetString(-997581933), WeakEventContextMenuDividendItemClickEventHandler);
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997580559), StringResolver.GetString(-997580577), StringResolver.GetString(-997580614), WeakEventContextMenuTrustDistributionItemClickEventHandler);
    }

    private void SetupBar()
    {
        // The first string of each bar is the name that the AddButton, AddComboBox, AddCheckBox
        // and AddDateEdit calls below use to place their items.
        ViewPanelState().AddBar(StringResolver.GetString(-997580670), StringResolver.GetString(-997497211), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997584098), StringResolver.GetString(-997584123), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997580430), StringResolver.GetString(-997585722), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

        // The same seven actions as the row menu, with the same strings and handler fields, so
        // each ribbon button mirrors its menu item; the second string is the BarItems key.
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997582383), StringResolver.GetString(-997582408), StringResolver.GetString(-997497211), StringResolver.GetString(-997584943), WeakEventContextMenuDeleteTradeItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997581195), StringResolver.GetString(-997581210), StringResolver.GetString(-997497211), StringResolver.GetString(-997581239), WeakEventContextMenuQueryBuilderItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997580723), StringResolver.GetString(-997580755), StringResolver.GetString(-997497211), StringResolver.GetString(-997581087), WeakEventContextMenuRowCellItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997581127), StringResolver.GetString(-997581138), StringResolver.GetString(-997497211), StringResolver.GetString(-997581164), WeakEventContextMenuEditTradeItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997580787), StringResolver.GetString(-997519047), StringResolver.GetString(-997497211), StringResolver.GetString(-997580999), WeakEventContextMenuCloseTradeItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997581893), StringResolver.GetString(-997581906), StringResolver.GetString(-997497211), StringResolver.GetString(-997581933), WeakEventContextMenuDividendItemClickEventHandler);
        ViewPanelState().AddButton(StringResolver.GetString(-997580670), StringResolver.GetString(-997580559), StringResolver.GetString(-997580577), StringResolver.GetString(-997497211), StringResolver.GetString(-997580614), WeakEventContextMenuTrustDistributionItemClickEventHandler);

        // Binds the quote-type combo box to TickerQuotesType over the TickerQuotesType enum's
        // values; a change triggers RefreshTickerQuotes.
        ViewPanelState().AddComboBox(StringResolver.GetString(-997584098), StringResolver.GetString(-997584824), StringResolver.GetString(-997584845), typeof(TickerQuotesType), tradesGridViewPanelModel, obj => obj.TickerQuotesType, StringResolver.GetString(-997584123));
        // The ShowAll check box and the two date edits share one bar; with ShowAll on,
        // UpdateRibbonStatus disables the date edits, and CreateDataSource adds no date range.
        ViewPanelState().AddCheckBox(StringResolver.GetString(-997580430), StringResolver.GetString(-997584577), StringResolver.GetString(-997584594), tradesGridViewPanelModel, obj => obj.ShowAll, StringResolver.GetString(-997585722));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997580430), StringResolver.GetString(-997585630), StringResolver.GetString(-997585642), StringResolver.GetString(-997470788), tradesGridViewPanelModel, obj => obj.BeginDateTime, StringResolver.GetString(-997585722));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997580430), StringResolver.GetString(-997585662), StringResolver.GetString(-997585420), StringResolver.GetString(-997470788), tradesGridViewPanelModel, obj => obj.EndDateTime, StringResolver.GetString(-997585722));

        // The filter button is disabled together with the date edits when ShowAll is on, since its
        // filters are only applied when ShowAll is off.
        ViewPanelState().AddButton(StringResolver.GetString(-997580430), StringResolver.GetString(-997585426), StringResolver.GetString(-997585460), StringResolver.GetString(-997585722), StringResolver.GetString(-997585496), WeakEventSelectTradeFilterItemClickEventHandler);
        // Reload button in its own bar, wired to the full LoadView reload.
        ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536), StringResolver.GetString(-997585766), StringResolver.GetString(-997585766), StringResolver.GetString(-997584281), WeakEventReloadItemClickEventHandler);
    }

    private void SetupColumns()
    {
        GetGridModel().AddTickerColumn(trade => trade.Ticker, StringResolver.GetString(-997515402), null);
        GetGridModel().AddPlainColumn(trade => trade.BuyDateTime, StringResolver.GetString(-997581052), null);
        GetGridModel().AddEnumColumn(trade => trade.InstrumentType, StringResolver.GetString(-997495482), null);
        // The quantity format string is read from the user's settings once, when the column is
        // created.
        GetGridModel().AddPlainColumn(trade => trade.Quantity, StringResolver.GetString(-997507172), AppSettingsStore.Instance.UserGeneralSettings.TradeQuantityValueDisplayFormatString, null);
        GetGridModel().AddMoneyColumn(trade => trade.BuyPrice, StringResolver.GetString(-997580822), null);
        GetGridModel().AddMoneyColumn(trade => trade.CostBasisPrice, StringResolver.GetString(-997580838), null);
        GetGridModel().AddMoneyColumn(trade => trade.BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, StringResolver.GetString(-997580861), null);
        GetGridModel().AddMoneyColumn(trade => trade.Margin, StringResolver.GetString(-997496116), null);
        // The sell-side and profit/loss columns from here on through the visible set are drawn in
        // red.
        GetGridModel().AddMoneyColumn(trade => trade.SelectedSellPrice, StringResolver.GetString(-997580454), settings => settings.SetColor(Colors.Red));
        GetGridModel().AddMoneyColumn(trade => trade.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, StringResolver.GetString(-997580918), settings => settings.SetColor(Colors.Red));
        GetGridModel().AddMoneyColumn(trade => trade.ProfitLoss, StringResolver.GetString(-997581698), settings => settings.SetColor(Colors.Red));
        GetGridModel().AddPercentColumn(trade => trade.PercentProfitLoss, StringResolver.GetString(-997581728), settings => settings.SetColor(Colors.Red));
        GetGridModel().AddMoneyColumn(trade => trade.TotalExpenses, StringResolver.GetString(-997581740), settings => settings.SetColor(Colors.Red));
        // Columns from here on are hidden by default, and some of them also carry the red colour.
        GetGridModel().AddMarketColumn(trade => trade.Ticker.Market, StringResolver.GetString(-997518054), settings => settings.SetVisible(false));
        GetGridModel().AddMoneyColumn(trade => trade.BuyNetAmount, StringResolver.GetString(-997581792), settings => settings.SetVisible(false));
        GetGridModel().AddMoneyColumn(trade => trade.SellNetAmount, StringResolver.GetString(-997581801), settings => {
            settings.SetVisible(false);
            settings.SetColor(Colors.Red);
        });
        GetGridModel().AddMoneyColumn(trade => trade.InitialMarketExposure, StringResolver.GetString(-997581571), settings => settings.SetVisible(false));
        GetGridModel().AddMoneyColumn(trade => trade.FinalMarketExposure, StringResolver.GetString(-997581605), settings => {
            settings.SetVisible(false);
            settings.SetColor(Colors.Red);
        });
        GetGridModel().AddMoneyColumn(trade => trade.OriginalRisk, StringResolver.GetString(-997581625), settings => settings.SetVisible(false));
        GetGridModel().AddMoneyColumn(trade => trade.ValueAtRisk, StringResolver.GetString(-997580466), settings => {
            settings.SetVisible(false);
            settings.SetColor(Colors.Red);
        });
        // Uses the user's statistic display format, read once when the column is created.
        GetGridModel().AddPlainColumn(trade => trade.RiskToRewardRatio, StringResolver.GetString(-997581653), AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString, settings => {
            settings.SetVisible(false);
            settings.SetColor(Colors.Red);
        });
        GetGridModel().AddPlainColumn(trade => trade.DaysHeld, StringResolver.GetString(-997581676), settings => {
            settings.SetVisible(false);
            settings.SetColor(Colors.Red);
        });
    }

    /// <summary>
    /// Runs the base logic first, then drops the old ticker map and takes fresh working copies of
    /// both models for the next CreateDataSource.
    /// </summary>
    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();

        // Cleared so that quote refreshes and single-ticker reloads skip the rows of the previous
        // load until OnDataLoading supplies the new map.
        tradesByTicker = null;
        workingCopyTradesGridViewPanelModel = tradesGridViewPanelModel.MakeWorkingCopy();
        workingCopyTradesFilterModel = this.tradesFilterModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>> CreateDataSource()
    {
        // The context is given ApplyTickerQuotesSettings, which sets the quote type from the
        // working copy, not from the live model.
        BusinessModelContext businessModelContext = new BusinessModelContext(GetHost(), ApplyTickerQuotesSettings);

        // The base filter (caller filter plus open mode) always applies.
        businessModelContext.TradeFilterList.AddFilterRange(tradeFilter.AllFilters());

        // With ShowAll off, the query is narrowed twice: first to the working copy's begin-to-end
        // date range, then by the filters chosen in the filter dialog. With ShowAll on, neither
        // step runs.
        if (!this.workingCopyTradesGridViewPanelModel.GetShowAll())
        {
            DateRange dateRange = new DateRange(this.workingCopyTradesGridViewPanelModel.GetBeginDateTime(), this.workingCopyTradesGridViewPanelModel.GetEndDateTime());

            businessModelContext.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateRange));

            this.workingCopyTradesFilterModel.ApplyFilters(businessModelContext.TradeFilterList);
        }

        // Trades are listed in the session user's currency, using the filter list built above.
        TradesList tradesList = new TradesList(businessModelContext, businessModelContext.Session.UserObject.CurrencyObject, businessModelContext.TradeFilterList);
        tradesList.Attach(GetDispatcher());

        // The ticker-to-trades map from the context's cache travels as the list's tag and is read
        // back in OnDataLoading.
        return new TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>(tradesList.BusinessModels, businessModelContext.BusinessModelCache.GetTickerTrades());
    }

    protected override void OnDataLoading(OptionalValue<TaggedList<TradeBase, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>>>> dataSource)
    {
        base.OnDataLoading(dataSource);

        // An empty source leaves tradesByTicker null, as cleared in OnAfterSaveOriginal.
        if (!dataSource.HasValue())
            return;

        tradesByTicker = dataSource.Value.GetTag();
    }

    private void OnReloadMessage(object sender, MessageEventArgs e)
    {
        // Open-trade, close-trade and ticker-list changes rebuild the whole view; a single-ticker
        // message only updates quotes for the ticker keys carried in the message data.
        if ((e.Message == Views.ReloadRequestType.ReloadOpenTrades) || (e.Message == Views.ReloadRequestType.ReloadCloseTrades) || (e.Message == Views.ReloadRequestType.ReloadTickers))
        {
            LoadView();
        }
        else if (e.Message == Views.ReloadRequestType.ReloadTicker)
        {
            DoReloadTicker(e);
        }
    }

    private void DoReloadTicker(MessageEventArgs e)
    {
        // Does nothing until a load has supplied the map; the quote type comes from the live
        // model, not the working copy.
        if (tradesByTicker != null)
            TickerQuoteUpdater.ApplyTickerQuotesForKey(GetHost().GetDataFeedEngine(), tradesByTicker, tradesGridViewPanelModel.TickerQuotesType, TickerObjectId.FromStringArray(e.Data));
    }

    private void UpdateRibbonStatus()
    {
        // The two date edits and the filter button are enabled only while ShowAll is off, matching
        // the case in which CreateDataSource uses them.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !tradesGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !tradesGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585426)].IsEnabled = !tradesGridViewPanelModel.ShowAll;
    }

    private void RefreshTickerQuotes()
    {
        // The quote update runs between BeginDataUpdate and EndDataUpdate, so the grid refreshes
        // once for the batch; the pair also runs when there is no map yet.
        GetGridModel().Grid.BeginDataUpdate();
        if (tradesByTicker != null)
        {
            TickerQuoteUpdater.ApplyTickerQuotesByKey(GetHost().GetDataFeedEngine(), tradesByTicker, tradesGridViewPanelModel.TickerQuotesType);
        }
        GetGridModel().Grid.EndDataUpdate();
    }

    private void OnDeleteTradeItemClick(object sender, ItemClickEventArgs e)
    {
        // Deletes only when the selection passes validation and the user answers Yes; the && stops
        // the message box from showing for an invalid selection.
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem) && DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997581692), StringResolver.GetString(-997581522), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            TradeBase selectedItem = GetGridModel().SelectedItem;

            TradeWindowOpener.DeleteOpenTrade(GetHost(), selectedItem.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
        }
    }

    /// <summary>
    /// Loads the open trade in a new LazyDataContext and opens the close window for its concrete
    /// type, handing over that context's close-trades repository. A missing trade throws
    /// BusinessModelException; a type outside the four handled throws Exception with the type name.
    /// </summary>
    private void ShowCloseTradeWindow(ModelKey<OpenTradeBaseObject> openTradeKey)
    {
        LazyDataContext dataModelWorkSession = new LazyDataContext(GetHost().GetUserKey(), false, false);
        OpenTradeBaseObject openTradeBaseObject;
        if (!LazyDataContext.TryGetObject<OpenTradeBaseObject>(dataModelWorkSession.GetSessionProvider().GetUnitOfWork(), openTradeKey, out openTradeBaseObject))
            throw new BusinessModelException(string.Format(StringResolver.GetString(-997521188), StringResolver.GetString(-997517233)));

        // Each branch returns after showing its dialog, so at most one close window opens.
        if (openTradeBaseObject is OpenShareTradeObject)
        {
            DialogHelper.ShowOwnedDialog(() => new CloseShareTradeWindow2(GetHost(), dataModelWorkSession.GetCloseTradesRepository().GetCloseTrades(), (OpenShareTradeObject) openTradeBaseObject), GetWindow());
            return;
        }
        if (openTradeBaseObject is OpenShareMarginTradeObject)
        {
            DialogHelper.ShowOwnedDialog(() => new CloseShareMarginTradeWindow(GetHost(), dataModelWorkSession.GetCloseTradesRepository().GetCloseTrades(), (OpenShareMarginTradeObject) openTradeBaseObject), GetWindow());
            return;
        }
        if (openTradeBaseObject is OpenFuturesTradeObject)
        {
            DialogHelper.ShowOwnedDialog(() => new CloseFuturesTradeWindow(GetHost(), dataModelWorkSession.GetCloseTradesRepository().GetCloseTrades(), (OpenFuturesTradeObject) openTradeBaseObject), GetWindow());
            return;
        }
        if (openTradeBaseObject is OpenForexTradeObject)
        {
            DialogHelper.ShowOwnedDialog(() => new CloseForexTradeWindow(GetHost(), dataModelWorkSession.GetCloseTradesRepository().GetCloseTrades(), (OpenForexTradeObject) openTradeBaseObject), GetWindow());
            return;
        }
        throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997520553), openTradeBaseObject.GetType()));
    }

    private void OnDividendItemClick(object sender, ItemClickEventArgs e)
    {
        ProcessStockTicker(ShowDividendWindow);
    }

    private void OnTrustDistributionItemClick(object sender, ItemClickEventArgs e)
    {
        ProcessStockTicker(ShowTrustDistributionWindow);
    }

    /// <summary>
    /// Acts only when the selection is valid and its ticker is a StockTicker; any other ticker type
    /// does nothing and shows no message. Loads the stock ticker object in a new LazyDataContext
    /// and passes both to the given task, or shows an error box when the object is not found.
    /// </summary>
    private void ProcessStockTicker(Action<LazyDataContext, StockTickerObject> StockTickerTask)
    {
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem) && GetGridModel().SelectedItem.Ticker is StockTicker)
        {
            StockTicker stockTicker = (StockTicker) GetGridModel().SelectedItem.Ticker;

            LazyDataContext dataModelWorkSession = new LazyDataContext(GetHost().GetUserKey(), false, false);
            StockTickerObject stockTickerObject;
            if (dataModelWorkSession.TryGetObject<StockTickerObject>(stockTicker.StockTickerObject.TypeSafeStockTickerObjectID, out stockTickerObject))
            {
                StockTickerTask(dataModelWorkSession, stockTickerObject);
                return;
            }

            DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997582540), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void ShowDividendWindow(LazyDataContext dataModelWorkSession, StockTickerObject stockTickerObject)
    {
        // Opens the dividend wizard with the ticker's market and the stock ticker already filled
        // in on its first page.
        DialogHelper.ShowOwnedDialog(() => {
            DividendWizardWindow dividendWindow = new DividendWizardWindow(GetHost(), dataModelWorkSession.GetDividendQueryFactory().GetIncomes());
            dividendWindow.IncomeWindowPageOneModel.SelectedMarketObject = stockTickerObject.MarketObject;
            dividendWindow.DividendObject.StockTickerObject = stockTickerObject;
            return dividendWindow;
        }, GetWindow());
    }

    private void ShowTrustDistributionWindow(LazyDataContext dataModelWorkSession, StockTickerObject stockTickerObject)
    {
        // Same flow as the dividend window, but for a trust distribution, using the trust
        // distribution list factory.
        DialogHelper.ShowOwnedDialog(() => {
            TrustDistributionWindow trustDistributionWindow = new TrustDistributionWindow(GetHost(), dataModelWorkSession.GetTrustDistributionListFactory().GetIncomes());
            trustDistributionWindow.IncomeWindowPageOneModel.SelectedMarketObject = stockTickerObject.MarketObject;
            trustDistributionWindow.TrustDistributionObject.StockTickerObject = stockTickerObject;
            return trustDistributionWindow;
        }, GetWindow());
    }

    /// <summary>
    /// Opens the print preview of the selected trade, titled with the action's caption.
    /// </summary>
    private void OnRowCellItemClick(object sender, ItemClickEventArgs e)
    {
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
        {
            // The caption is the same resolved string used as the second argument of the matching
            // menu item and ribbon button.
            TradeWindowOpener.ShowTradeWindow(GetWindow(), false, StringResolver.GetString(-997580755), GetGridModel().SelectedItem);
        }
    }

    private bool HasSelectedItem()
    {
        // Used as the guard for the SelectedItem watch, so UpdateSplitItems only runs while a row
        // is selected.
        return GetGridModel().SelectedItem != null;
    }

    private void UpdateSplitItems()
    {
        // The same key enables or disables the query-builder action in both the ribbon and the row
        // menu, according to whether the selected trade has been split.
        ViewPanelState().BarItems[StringResolver.GetString(-997581195)].IsEnabled = GetGridModel().SelectedItem.HasBeenSplit;
        GetGridModel().RowCellMenuBarItems[StringResolver.GetString(-997581195)].IsEnabled = GetGridModel().SelectedItem.HasBeenSplit;
    }

    private void ApplyTickerQuotesSettings(TickerQuotesSettings tickerQuotesSettings)
    {
        // Called by the business context created in CreateDataSource; reads the working copy, so
        // it depends on OnAfterSaveOriginal having run.
        tickerQuotesSettings.SetTickerQuotesType(workingCopyTradesGridViewPanelModel.GetTickerQuotesType());
    }
}
