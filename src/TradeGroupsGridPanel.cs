/*
 * Builds a grid panel that lists the trade groups of the one status given at construction. Its
 * toolbar holds a show-all checkbox, begin and end date edits, and a button that reloads the view.
 * The constructor wires the click handler, the columns, the bar items and a property watcher, then
 * sets the grid as the panel content. The bar controls edit a live TradeGroupsGridViewPanelModel,
 * while CreateDataSource reads its filter from the FilterSnapshot taken in OnAfterSaveOriginal.
 * When ShowAll is false, the snapshot's dates become a date-range filter, and toggling ShowAll
 * enables or disables the two date edits.
 */
using System;
using System.Windows;

using DevExpress.Xpf.Bars;

using PortfolioManager.Util;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroup;
using BusinessObject = PortfolioManager.BusinessModel.TradeGroup;

//-----------------------------------------------------------------------
/// <summary>
/// This class shows the trade groups of one status in a grid, with a bar to filter them by completion date.
/// </summary>
//-----------------------------------------------------------------------
public sealed class TradeGroupsGridPanel : GridWindowBase<BusinessObject, InstanceHolder>
{
    /// <summary>
    /// Fixed for the panel's lifetime; each data source built by CreateDataSource selects trade
    /// groups by this status.
    /// </summary>
    private readonly TradeGroupStatusType mTradeGroupStatus;
    /// <summary>
    /// Live model bound to the checkbox and the date edits, and OnShowAllTradeGroupsChanged reads
    /// ShowAll directly from it.
    /// </summary>
    private readonly TradeGroupsGridViewPanelModel mTradeGroupDataModel;
    /// <summary>
    /// Assigned only in OnAfterSaveOriginal and read by CreateDataSource, so building the data
    /// source relies on that override having run first.
    /// </summary>
    private FilterSnapshot mWorkingTradeGroupDataModel;

    /// <summary>
    /// Kept in a field because initializeTradeGroupsGrid passes it to AddButton, so it must be
    /// assigned before that method runs.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> mOnTradeGroupStatusTypeItemClicked;

    /// <summary>
    /// This constructor instantiates a new instance of this class.
    /// </summary>
    /// <param name="parentWindow"></param>
    /// <param name="viewContext"></param>
    /// <param name="tradeGroupStatus"></param>
    public TradeGroupsGridPanel(Window parentWindow, ViewContext2 viewContext, TradeGroupStatusType tradeGroupStatus)
        : base(parentWindow, viewContext, StringConstants.BarCategoryFilter)
    {
        this.mTradeGroupStatus = tradeGroupStatus;
        this.mTradeGroupDataModel = new TradeGroupsGridViewPanelModel();

        // Must run before initializeTradeGroupsGrid, which hands the handler field to the reload
        // button; reversing the order would pass AddButton an unassigned field.
        this.initializeApplyStatusTypeMenu();

        initializeGridViewMenuItems();
        // Creates the bar items whose names OnShowAllTradeGroupsChanged looks up in BarItems, so
        // it must precede that call below.
        initializeTradeGroupsGrid();
        initializeObservableTradeGroupsGrid();

        // Called once directly so the date edits start enabled or disabled to match the initial
        // ShowAll value, without waiting for a change notification.
        this.OnShowAllTradeGroupsChanged();
        // Set last, after the columns and bar items have been added to the grid model and panel
        // state.
        this.ViewPanelState().ViewContent = this.GetGridModel().Grid;
    }

    private void initializeApplyStatusTypeMenu()
    {
        // Any click rebuilds the view through LoadView; the sender and event arguments are not
        // used.
        mOnTradeGroupStatusTypeItemClicked = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>((object s, ItemClickEventArgs e) =>
        {
            this.LoadView();
        }));
    }

    private void initializeObservableTradeGroupsGrid()
    {
        var propertyChangedLinks = this.GetPropertyChangedLinks();

        // Only ShowAll is watched here; nothing in this class reacts directly when the begin or
        // end date changes.
        propertyChangedLinks.WatchShallow<TradeGroupsGridViewPanelModel, bool>(
            this.mTradeGroupDataModel,
            _ => _.ShowAll,
            this.OnShowAllTradeGroupsChanged);
    }

    private void initializeTradeGroupsGrid()
    {
        // The checkbox and date edits below reuse the two resolved strings of this first call, and
        // the button reuses those of the second, which ties each item to its bar.
        this.ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 0);
        this.ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

        // Binds the checkbox to the live model's ShowAll, the property watched in
        // initializeObservableTradeGroupsGrid.
        this.ViewPanelState().AddCheckBox<TradeGroupsGridViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringConstants.ShowAllItemName,
            StringResolver.GetString(-997584594),
            this.mTradeGroupDataModel,
            _ => _.ShowAll,
            StringResolver.GetString(-997585722));

        // The item name must stay identical to the key indexed in OnShowAllTradeGroupsChanged, or
        // that lookup will not reach this edit.
        this.ViewPanelState().AddDateEdit<TradeGroupsGridViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringConstants.FilterByBeginDateTimeItemName,
            StringResolver.GetString(-997585642),
            StringResolver.GetString(-997470788),
            this.mTradeGroupDataModel,
            _ => _.BeginDateTime,
            StringResolver.GetString(-997585722));

        // Same binding pattern for EndDateTime, with the same key-matching rule for
        // FilterByEndDateTimeItemName.
        this.ViewPanelState().AddDateEdit<TradeGroupsGridViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringConstants.FilterByEndDateTimeItemName,
            StringResolver.GetString(-997585420),
            StringResolver.GetString(-997470788),
            this.mTradeGroupDataModel,
            _ => _.EndDateTime,
            StringResolver.GetString(-997585722));

        // Placed on the second bar; a click runs the handler built in
        // initializeApplyStatusTypeMenu, which reloads the view.
        this.ViewPanelState().AddButton(
            StringResolver.GetString(-997585749),
            StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766),
            StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281),
            this.mOnTradeGroupStatusTypeItemClicked);
    }

    private void initializeGridViewMenuItems()
    {
        // Tell the grid the available columns; all but the first ones start hidden.
        this.GetGridModel().AddPlainColumn(_ => _.Name, StringConstants.NameColumnHeader, null);
        this.GetGridModel().AddPlainColumn(_ => _.Status, StringConstants.StatusColumnHeader, null);

        this.GetGridModel().AddPercentColumn(_ => _.Trades.PercentProfitable, StringConstants.PercentProfitableColumnHeader, null);
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalProfitLoss, StringResolver.GetString(-997580402), null);
        // From here on, each column passes a callback that calls SetVisible(false), while the four
        // columns above pass null.
        this.GetGridModel().AddPercentColumn(_ => _.Trades.AnnualizedPercentProfitLoss, StringConstants.TotalAnnualizedPercentProfitLossColumnHeader, column => column.SetVisible(false));

        this.GetGridModel().AddMoneyColumn(_ => _.Trades.AverageBuyTradeExpenseAmount, StringConstants.AverageBuyTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.AverageDaysHeld, StringConstants.AverageDaysHeldColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.AverageLoss, StringConstants.AverageLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPercentColumn(_ => _.Trades.AveragePercentLoss, StringConstants.AveragePercentLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPercentColumn(_ => _.Trades.AveragePercentProfit, StringConstants.AveragePercentProfitColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPercentColumn(_ => _.Trades.AveragePercentProfitLoss, StringConstants.AveragePercentProfitLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.AverageProfit, StringConstants.AverageProfitColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.AverageProfitLoss, StringConstants.AverageProfitLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.AverageSellTradeExpenseAmount, StringConstants.AverageSellTradeExpenseAmountColumnHeader, column => column.SetVisible(false));

        this.GetGridModel().AddPlainColumn(_ => _.Trades.BreakEvenAverageDaysHeld, StringConstants.BreakEvenAverageDaysHeldColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.BreakEvenTradesCount, StringConstants.BreakEvenTradesCountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.LosingAverageDaysHeld, StringConstants.LosingAverageDaysHeldColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.LosingTradesCount, StringConstants.LosingTradesCountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPercentColumn(_ => _.Trades.PercentLosing, StringConstants.PercentLosingColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.ProfitableAverageDaysHeld, StringConstants.ProfitableAverageDaysHeldColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPlainColumn(_ => _.Trades.ProfitableTradesCount, StringConstants.ProfitableTradesCountColumnHeader, column => column.SetVisible(false));

        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBrokerageTradeExpenseAmount, StringResolver.GetString(-997579650), column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBuyBrokerageTradeExpenseAmount, StringConstants.TotalBuyBrokerageTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBuyMarginTradeExpenseAmount, StringConstants.TotalBuyMarginTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBuyNetAmount, StringConstants.TotalBuyNetAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBuyOtherTradeExpenseAmount, StringConstants.TotalBuyOtherTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalBuyTradeExpenseAmount, StringConstants.TotalBuyTradeExpenseAmountColumnHeader, column => column.SetVisible(false));

        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalFinalMarketExposure, StringConstants.TotalFinalMarketExposureColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalInitialMarketExposure, StringConstants.TotalInitialMarketExposureColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalLoss, StringConstants.TotalLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalMargin, StringConstants.TotalMarginColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalMarginTradeExpenseAmount, StringConstants.TotalMarginTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalOriginalRisk, StringConstants.TotalOriginalRiskColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddPercentColumn(_ => _.Trades.TotalPercentProfitLoss, StringConstants.TotalPercentProfitLossColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalProfit, StringConstants.TotalProfitColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalSellBrokerageTradeExpenseAmount, StringConstants.TotalSellBrokerageTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalSellMarginTradeExpenseAmount, StringConstants.TotalSellMarginTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalSellNetAmount, StringConstants.TotalSellNetAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalSellOtherTradeExpenseAmount, StringConstants.TotalSellOtherTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalSellTradeExpenseAmount, StringConstants.TotalSellTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalTradeExpenseAmount, StringConstants.TotalTradeExpenseAmountColumnHeader, column => column.SetVisible(false));
        this.GetGridModel().AddMoneyColumn(_ => _.Trades.TotalValueAtRisk, StringConstants.TotalValueAtRiskColumnHeader, column => column.SetVisible(false));
    }

    /// <summary>
    /// This method takes a working copy of the filter model once the original has been saved.
    /// </summary>
    protected override void OnAfterSaveOriginal()
    {
        // The base runs first, so the original is saved before the working snapshot is taken from
        // the live model.
        base.OnAfterSaveOriginal();

        // CreateDataSource reads ShowAll and the dates from this snapshot rather than from the
        // live model.
        this.mWorkingTradeGroupDataModel = this.mTradeGroupDataModel.MakeWorkingCopy();
    }

    /// <summary>
    /// This method creates the list of trade groups shown in the grid.
    /// </summary>
    /// <returns></returns>
    protected override OptionalValue<TaggedList<BusinessObject, InstanceHolder>> CreateDataSource()
    {
        // A new context is created on each call, so the date filter added below goes onto this
        // call's context only.
        BusinessModelContext businessModelState = new BusinessModelContext(this.GetHost());

        // With ShowAll true, no date filter is added and the groups are chosen by status alone;
        // with false, the snapshot's begin and end dates bound the selection.
        if (false == this.mWorkingTradeGroupDataModel.GetShowAll())
        {
            DateRange completedDateInterval = new DateRange(
                this.mWorkingTradeGroupDataModel.GetBeginDate(),
                this.mWorkingTradeGroupDataModel.GetEndDate());

            // For example, with ShowAll false, the two snapshot dates form one DateRange that is
            // added to the context's filter list before the selector is built from that context.
            businessModelState.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(completedDateInterval));
        }

        TradeGroupSelector businessModels = new TradeGroupSelector(businessModelState);

        // Selection by the panel's status is called before ApplyFilters, so the filters are
        // applied after the status choice.
        businessModels.SelectByStatus(this.mTradeGroupStatus);

        businessModels.ApplyFilters();

        // The panel's dispatcher is passed to Attach before the models are handed to the grid.
        businessModels.Attach(this.GetDispatcher());

        // The TaggedList is returned with no explicit wrapping, so it becomes the OptionalValue
        // through an implicit conversion.
        return new TaggedList<BusinessObject, InstanceHolder>(businessModels.BusinessModels, InstanceHolder.GetInstance());
    }

    private void OnShowAllTradeGroupsChanged()
    {
        // The date edits are enabled only when ShowAll is false, matching CreateDataSource, which
        // ignores the dates when ShowAll is true. Reading the live model rather than the snapshot
        // lets the controls react as soon as the checkbox changes.
        this.ViewPanelState().BarItems[StringConstants.FilterByBeginDateTimeItemName].IsEnabled = !this.mTradeGroupDataModel.ShowAll;
        this.ViewPanelState().BarItems[StringConstants.FilterByEndDateTimeItemName].IsEnabled = !this.mTradeGroupDataModel.ShowAll;
    }
}
