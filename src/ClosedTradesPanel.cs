/*
 * Presents closed trades in a grid window, with matching toolbar buttons and row context-menu
 * items that delete or edit the open or close side of a trade, show splits, open a trade view,
 * pick a date range or trade filter, and refresh. The constructor clones the caller's filter and
 * narrows it to closed trades, then wires handlers, columns, menus, bars and property links before
 * subscribing to reload messages. Each reload first snapshots the panel model and filter model in
 * OnAfterSaveOriginal, and CreateDataSource then builds the trade list from those snapshots.
 * Property links keep the date-range controls in step with ShowAll and the split items in step
 * with the selected row.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Trade;
using PortfolioManager.UI.Window.SelectTradeFilter;
using PortfolioManager.Util.PropertyChangedLinker;
using Views;

#region ClosedTradesPanel

/// <summary>
/// The window for the closed trades grid.
/// </summary>
public sealed partial class ClosedTradesPanel : GridWindowBase<TradeBase, InstanceHolder>
{
    #region Fields

    /// <summary>
    /// Caller's filter cloned and narrowed to closed trades; its filters are copied into every data
    /// context built by CreateDataSource.
    /// </summary>
    private readonly TradeFilter tradeSource;
    private readonly ClosedTradesGridViewPanelModel closedTradesGridViewPanelModel;
    /// <summary>
    /// Snapshot read by CreateDataSource instead of the live model; null until OnAfterSaveOriginal
    /// has run.
    /// </summary>
    private ClosedTradesSnapshot closedTradesGridViewPanelModelViewModelWorkingCopy;
    /// <summary>
    /// Live trade filter model that SelectTradeFilterWindow edits; its snapshot is applied to
    /// queries only when ShowAll is off.
    /// </summary>
    private readonly TradesFilterModel tradesFilterModel;
    private TradesFilterSnapshot tradesFilterModelWorkingCopy;

    /// <summary>
    /// Handlers are stored as fields so the message bus, the toolbar and the context menu share one
    /// instance each, and each lives as long as the panel.
    /// </summary>
    private WeakEventHandler<MessageEventArgs> tradesChangedHandler;
    private WeakEventHandler<ItemClickEventArgs> deleteOpenTradeHandler;
    private WeakEventHandler<ItemClickEventArgs> editOpenTradeHandler;
    private WeakEventHandler<ItemClickEventArgs> deleteCloseTradeHandler;
    private WeakEventHandler<ItemClickEventArgs> editCloseTradeHandler;
    private WeakEventHandler<ItemClickEventArgs> showSplitsHandler;
    private WeakEventHandler<ItemClickEventArgs> tradeCommandHandler;
    private WeakEventHandler<ItemClickEventArgs> refreshHandler;
    private WeakEventHandler<ItemClickEventArgs> selectTradesFilterHandler;

    #endregion

    #region Constructors

    /// <summary>
    /// Steps run in a fixed order: handlers must exist before the menus and bars receive them, and
    /// bar items must exist before UpdateDateRangeItems looks them up by key.
    /// </summary>
    public ClosedTradesPanel(Window owner, ViewContext2 context, ITradeFilter tradeFilter)
        : base(owner, context, StringResolver.GetString(-997582339))
    {
        // The closed-mode filter is added to the clone, not to the tradeFilter that was passed in.
        this.tradeSource = tradeFilter.Clone();
        this.tradeSource.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.Closed));

        closedTradesGridViewPanelModel = new ClosedTradesGridViewPanelModel();

        tradesFilterModel = new TradesFilterModel();

        InitializeHandlers();
        InitializeGridColumns();
        InitializeContextMenu();
        InitializeBarItems();
        InitializePropertyLinks();
        UpdateDateRangeItems();

        // Built after InitializeGridColumns so the view is created from a grid model whose columns
        // are already defined.
        ViewPanelState().ViewContent = TradeWindowOpener.CreateTradeView(GetGridModel());

        // Subscribed last, so a reload message can't reach the panel before the grid and its bars
        // are built.
        SubscribeToMessages();
    }

    #endregion

    #region Methods

    private void InitializePropertyLinks()
    {
        PropertyChangedLinks links = GetPropertyChangedLinks();
        // When the ShowAll checkbox changes, the date edits and filter button are re-enabled or
        // disabled.
        links.WatchShallow(closedTradesGridViewPanelModel, x => x.ShowAll, UpdateDateRangeItems);

        PropertyChangedLinks gridLinks = GetPropertyChangedLinks();
        // HasSelectedItem is passed with the selection watch; UpdateSplitItems itself does no null
        // check on SelectedItem.
        gridLinks.WatchShallow(GetGridModel(), x => x.SelectedItem, HasSelectedItem,
            UpdateSplitItems);
    }

    private void SubscribeToMessages()
    {
        // Both reload kinds go to the same handler, so a change to either open or closed trades
        // reloads this grid through LoadView.
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadOpenTrades, GetContext(), tradesChangedHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadCloseTrades, GetContext(), tradesChangedHandler, true);
    }

    private void InitializeHandlers()
    {
        tradesChangedHandler = new WeakEventHandler<MessageEventArgs>(OnTradesChanged);

        deleteOpenTradeHandler = new WeakEventHandler<ItemClickEventArgs>(DeleteOpenTradeCommand);

        // Edits the open side of the selected row, identified by its open-trade ID; the editor is
        // opened for any selected trade, sold or not.
        editOpenTradeHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                TradeBase selectedTrade = GetGridModel().SelectedItem;
                TradeWindowOpener.ShowOpenTradeEditor(GetWindow(), GetHost(),
                    selectedTrade.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
            }
        });

        deleteCloseTradeHandler = new WeakEventHandler<ItemClickEventArgs>(DeleteCloseTradeCommand);

        // Only a sold trade has a close side to edit; for an unsold trade a warning is shown and
        // no editor opens.
        editCloseTradeHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                TradeBase selectedTrade = GetGridModel().SelectedItem;

                if (selectedTrade.Sold)
                {
                    TradeWindowOpener.ShowCloseTradeEditor(GetWindow(), GetHost(),
                        selectedTrade.CloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID);
                    return;
                }

                DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997581550), StringResolver.GetString(-997581345),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        });

        // Opens split details for the open trade behind the selected row; UpdateSplitItems enables
        // this item only when that trade has been split.
        showSplitsHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
            {
                OpenTradeQueryBuilder.ShowSplits(GetGridModel().SelectedItem.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
            }
        });

        tradeCommandHandler = new WeakEventHandler<ItemClickEventArgs>(ExecuteTradeCommand);

        // Refresh reloads through LoadView, which again runs OnAfterSaveOriginal and
        // CreateDataSource with fresh snapshots.
        refreshHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) => { LoadView(); });

        selectTradesFilterHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            // The dialog edits tradesFilterModel directly; the change reaches the grid only on the
            // next load, when a new snapshot is taken.
            DialogHelper.ShowOwnedDialog(() =>
                new SelectTradeFilterWindow(GetHost().GetUserKey(), tradesFilterModel), GetWindow());
        });
    }

    private void InitializeContextMenu()
    {
        // Each menu item shares its key and handler with a toolbar button added in
        // InitializeBarItems, so both routes run the same code.
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997582383), StringResolver.GetString(-997582408),
            StringResolver.GetString(-997584943), deleteOpenTradeHandler);

        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997582432), StringResolver.GetString(-997582454),
            StringResolver.GetString(-997584943), deleteCloseTradeHandler);

        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581195), StringResolver.GetString(-997581210),
            StringResolver.GetString(-997581239), showSplitsHandler);

        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581265), StringResolver.GetString(-997581298),
            StringResolver.GetString(-997581087), tradeCommandHandler);

        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581127), StringResolver.GetString(-997581138),
            StringResolver.GetString(-997581164), editOpenTradeHandler);

        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997580952), StringResolver.GetString(-997580976),
            StringResolver.GetString(-997580999), editCloseTradeHandler);
    }

    private void InitializeBarItems()
    {
        // Bar keys added here are the first argument of each later AddButton, AddCheckBox and
        // AddDateEdit call, which places that item on that bar.
        ViewPanelState().AddBar(StringResolver.GetString(-997581025), StringResolver.GetString(-997497211), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997582383),
            StringResolver.GetString(-997582408), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997584943), deleteOpenTradeHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997582432),
            StringResolver.GetString(-997582454), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997584943), deleteCloseTradeHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997581195),
            StringResolver.GetString(-997581210), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997581239), showSplitsHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997581265),
            StringResolver.GetString(-997581298), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997581087), tradeCommandHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997581127),
            StringResolver.GetString(-997581138), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997581164), editOpenTradeHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997581025), StringResolver.GetString(-997580952),
            StringResolver.GetString(-997580976), StringResolver.GetString(-997497211),
            StringResolver.GetString(-997580999), editCloseTradeHandler);

        //  Show all trades
        ViewPanelState().AddCheckBox(StringResolver.GetString(-997585709), StringResolver.GetString(-997584577),
            StringResolver.GetString(-997584594), closedTradesGridViewPanelModel, x => x.ShowAll,
            StringResolver.GetString(-997585722));

        // The begin and end date edits bind to the panel model; their item keys are the ones
        // UpdateDateRangeItems toggles.
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585630),
            StringResolver.GetString(-997585642), StringResolver.GetString(-997470788), closedTradesGridViewPanelModel,
            x => x.BeginDateTime, StringResolver.GetString(-997585722));

        ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585662),
            StringResolver.GetString(-997585420), StringResolver.GetString(-997470788), closedTradesGridViewPanelModel,
            x => x.EndDateTime, StringResolver.GetString(-997585722));

        // Trade filter button; UpdateDateRangeItems disables it along with the date edits while
        // ShowAll is on, matching CreateDataSource, which skips the filter model then.
        ViewPanelState().AddButton(StringResolver.GetString(-997585709), StringResolver.GetString(-997585426),
            StringResolver.GetString(-997585460), StringResolver.GetString(-997585722),
            StringResolver.GetString(-997585496), selectTradesFilterHandler);

        ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766), StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281), refreshHandler);
    }

    /// <summary>
    /// Columns are typed lambdas on TradeBase; the ones passed SetVisible(false) are defined but
    /// hidden until the user shows them.
    /// </summary>
    private void InitializeGridColumns()
    {
        //  Ticker
        GetGridModel().AddTickerColumn(x => x.Ticker, StringResolver.GetString(-997515402), null);

        //  Date time
        GetGridModel().AddPlainColumn(x => x.BuyDateTime, StringResolver.GetString(-997581052), null);

        GetGridModel().AddPlainColumn(x => x.InstrumentType, StringResolver.GetString(-997495482), null);

        // Display format is read from the user settings once, when the column is created.
        GetGridModel().AddPlainColumn(x => x.Quantity, StringResolver.GetString(-997507172),
            AppSettingsStore.Instance.UserGeneralSettings.TradeQuantityValueDisplayFormatString, null);

        //  Open price
        GetGridModel().AddMoneyColumn(x => x.BuyPrice, StringResolver.GetString(-997580822), null);

        GetGridModel().AddMoneyColumn(x => x.CostBasisPrice, StringResolver.GetString(-997580838), null);

        // Buy-side expenses in trade currency; the sell-side figure below reads the trade's
        // selected sell, like SelectedSellPrice.
        GetGridModel().AddMoneyColumn(x => x.BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency,
            StringResolver.GetString(-997580861), null);

        GetGridModel().AddMoneyColumn(x => x.Margin, StringResolver.GetString(-997580876), null);

        GetGridModel().AddMoneyColumn(x => x.SelectedSellPrice, StringResolver.GetString(-997580901), null);

        GetGridModel().AddMoneyColumn(x => x.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency,
            StringResolver.GetString(-997580918), null);

        //  Profit or Loss
        GetGridModel().AddMoneyColumn(x => x.ProfitLoss, StringResolver.GetString(-997581698), null);

        GetGridModel().AddPercentColumn(x => x.PercentProfitLoss, StringResolver.GetString(-997581728), null);

        //  Charges
        GetGridModel().AddMoneyColumn(x => x.TotalExpenses, StringResolver.GetString(-997581740), null);

        GetGridModel().AddPlainColumn(x => x.SelectedSellDateTime, StringResolver.GetString(-997581765),
            column => column.SetVisible(false));

        GetGridModel().AddMarketColumn(x => x.Ticker.Market, StringResolver.GetString(-997518054),
            column => column.SetVisible(false));

        GetGridModel().AddMoneyColumn(x => x.BuyNetAmount, StringResolver.GetString(-997581792),
            column => column.SetVisible(false));

        GetGridModel().AddMoneyColumn(x => x.SellNetAmount, StringResolver.GetString(-997581801),
            column => column.SetVisible(false));

        GetGridModel().AddMoneyColumn(x => x.InitialMarketExposure, StringResolver.GetString(-997581571),
            column => column.SetVisible(false));

        GetGridModel().AddMoneyColumn(x => x.FinalMarketExposure, StringResolver.GetString(-997581605),
            column => column.SetVisible(false));

        GetGridModel().AddMoneyColumn(x => x.OriginalRisk, StringResolver.GetString(-997581625),
            column => column.SetVisible(false));

        GetGridModel().AddPlainColumn(x => x.RiskToRewardRatio, StringResolver.GetString(-997581653),
            AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString,
            column => column.SetVisible(false));

        GetGridModel().AddPlainColumn(x => x.DaysHeld, StringResolver.GetString(-997581676),
            column => column.SetVisible(false));
    }

    /// <summary>
    /// Runs after the base saves its original state; the two snapshots taken here are what
    /// CreateDataSource reads, so edits made to the live models during a load don't change that
    /// load.
    /// </summary>
    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();

        closedTradesGridViewPanelModelViewModelWorkingCopy = closedTradesGridViewPanelModel.MakeWorkingCopy();
        tradesFilterModelWorkingCopy = tradesFilterModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<TradeBase, InstanceHolder>> CreateDataSource()
    {
        // A new context per load, so filters added below don't pile up across reloads.
        var context = new BusinessModelContext(GetHost());

        context.TradeFilterList.AddFilterRange(tradeSource.AllFilters());

        // With ShowAll on, only the cloned source filters (including the closed-mode one) apply;
        // with it off, a date range and the user's trade filters are added as well.
        if (!closedTradesGridViewPanelModelViewModelWorkingCopy.GetShowAll())
        {
            // Range bounds come from the snapshot, e.g. a begin of Jan 1 and end of Mar 31 limit
            // the query to that span, as the DateRange filter applies it.
            var dateTimeRange = new DateRange(
                closedTradesGridViewPanelModelViewModelWorkingCopy.GetBeginDateTime(),
                closedTradesGridViewPanelModelViewModelWorkingCopy.GetEndDateTime());

            context.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateTimeRange));

            // The filter model's rules are added to the same list that already holds the source
            // and date filters.
            tradesFilterModelWorkingCopy.ApplyFilters(context.TradeFilterList);
        }

        // Amounts are computed in the session user's currency over the combined filter list.
        var tradesList = new TradesList(context, context.Session.UserObject.CurrencyObject, context.TradeFilterList);

        tradesList.Attach(GetDispatcher());

        // The business models are returned with the shared InstanceHolder as the list's tag.
        return new TaggedList<TradeBase, InstanceHolder>(
            tradesList.BusinessModels, InstanceHolder.GetInstance());
    }

    /// <summary>
    /// Message-bus callback for both reload kinds; any message simply reloads the whole grid.
    /// </summary>
    private void OnTradesChanged(object sender, MessageEventArgs e)
    {
        LoadView();
    }

    /// <summary>
    /// Keys match the begin date edit, end date edit and filter button from InitializeBarItems; all
    /// three are disabled while ShowAll is on, since CreateDataSource ignores them then.
    /// </summary>
    private void UpdateDateRangeItems()
    {
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !closedTradesGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !closedTradesGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585426)].IsEnabled = !closedTradesGridViewPanelModel.ShowAll;
    }

    /// <summary>
    /// Asks for confirmation only after a row passes validation; declining does nothing.
    /// </summary>
    private void DeleteOpenTradeCommand(object sender, ItemClickEventArgs e)
    {
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem) &&
            DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997581692), StringResolver.GetString(-997581522),
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            TradeBase selectedTrade = GetGridModel().SelectedItem;
            // Deletes by open-trade ID; unlike DeleteCloseTradeCommand, this method does not call
            // LoadView itself.
            TradeWindowOpener.DeleteOpenTrade(GetHost(), selectedTrade.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
        }
    }

    /// <summary>
    /// Refuses unsold trades with a warning, then asks the same Yes/No question as
    /// DeleteOpenTradeCommand.
    /// </summary>
    private void DeleteCloseTradeCommand(object sender, ItemClickEventArgs e)
    {
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
        {
            TradeBase selectedTrade = GetGridModel().SelectedItem;

            if (!selectedTrade.Sold)
            {
                DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997581379), StringResolver.GetString(-997581437),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997581692), StringResolver.GetString(-997581522),
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                TradeWindowOpener.DeleteCloseTrade(GetHost(), selectedTrade.CloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID);
                // Reloads right away so the deleted close no longer appears in the grid.
                LoadView();
            }
        }
    }

    /// <summary>
    /// Opens the print preview of the selected trade, titled with the action's caption.
    /// </summary>
    private void ExecuteTradeCommand(object sender, ItemClickEventArgs e)
    {
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
        {
            // The caption is the same string used as this action's button and menu item text.
            TradeWindowOpener.ShowTradeWindow(GetWindow(), false, StringResolver.GetString(-997581298), GetGridModel().SelectedItem);
        }
    }

    /// <summary>
    /// Condition for the selection watch in InitializePropertyLinks.
    /// </summary>
    private bool HasSelectedItem()
    {
        return GetGridModel().SelectedItem != null;
    }

    /// <summary>
    /// Enables the show-splits toolbar button and context-menu item together; both use the same
    /// key, and both depend on a non-null selection.
    /// </summary>
    private void UpdateSplitItems()
    {
        ViewPanelState().BarItems[StringResolver.GetString(-997581195)].IsEnabled = GetGridModel().SelectedItem.HasBeenSplit;
        GetGridModel().RowCellMenuBarItems[StringResolver.GetString(-997581195)].IsEnabled = GetGridModel().SelectedItem.HasBeenSplit;
    }

    #endregion
}

#endregion
