/*
 * Shows trade group unions of one fixed status in a grid, with filter bars holding a show-all
 * checkbox, begin and end date editors and a load button. The constructor builds the columns and
 * bar items, then watches the live model's ShowAll so the two date editors are enabled only while
 * ShowAll is false. OnAfterSaveOriginal snapshots the live model into a working copy, and
 * CreateDataSource reads only that snapshot when it builds the business-model context, adds an
 * optional date-range filter, filters by status and returns the rows. The load button's click runs
 * LoadView.
 */
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroupUnion;

/// <summary>
/// Grid panel whose rows are TradeGroupUnion objects, each list tagged with an InstanceHolder.
/// </summary>
public sealed class TradeGroupUnionsPanel
    : GridWindowBase
<
    TradeGroupUnion,
    InstanceHolder
>
{
    /// <summary>
    /// Fixed for the life of the panel, and passed to FilterByStatus on every data load, so one
    /// panel never mixes statuses.
    /// </summary>
    private readonly TradeGroupUnionStatusType TradeGroupUnionStatusType;

    /// <summary>
    /// Live model bound two-way to the checkbox and date editors; user edits land here first.
    /// </summary>
    private readonly TradeGroupUnionsGridViewPanelModel ViewPanelModel;

    /// <summary>
    /// Snapshot of the live model taken in OnAfterSaveOriginal. CreateDataSource reads it without a
    /// null check, so OnAfterSaveOriginal must have run before any data load.
    /// </summary>
    private TradeGroupUnionState ViewPanelModelWorkingCopy;

    /// <summary>
    /// Held in a field so the same handler instance created in SetUpEventHandling can be handed to
    /// AddButton later.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> OnItemClick;

    /// <summary>
    /// The call order in this constructor matters: the click handler must exist before the filter
    /// bar uses it, and the bar items must exist before their enabled state is set.
    /// </summary>
    public TradeGroupUnionsPanel ( Window parent, ViewContext2 viewContext, TradeGroupUnionStatusType tradeGroupUnionStatusType ) :
     base ( parent, viewContext, StringResolver.GetString ( -997578076 ) )
    {
        this.TradeGroupUnionStatusType = tradeGroupUnionStatusType;
        this.ViewPanelModel = new TradeGroupUnionsGridViewPanelModel ();
        // Must run before InitializeFilterProperties, otherwise AddButton would receive a null
        // handler.
        this.SetUpEventHandling ();
        this.InitializeColumnProperties ();
        this.InitializeFilterProperties ();
        // Registers the ShowAll watch after the date editors exist, since the callback looks them
        // up by key.
        this.InitializeShowAllShowByDate ();
        // Called once directly so the date editors start enabled or disabled to match the initial
        // ShowAll value.
        this.InitializePopulateProperties ();
        // Puts the grid built by the column setup into the panel's content area.
        this.ViewPanelState ().ViewContent = this.GetGridModel ().Grid;
    }

    private void SetUpEventHandling ()
    {
        this.OnItemClick = new WeakEventHandler<ItemClickEventArgs> (
            ( sender, e ) =>
            {
                // Sender and event arguments are ignored; every click just reloads the view.
                this.LoadView ();
            } );
    }

    private void InitializeShowAllShowByDate ()
    {
        // Re-runs InitializePopulateProperties whenever ShowAll changes on the live model, keeping
        // the date editors' enabled state in step with the checkbox.
        this.GetPropertyChangedLinks ()
            .WatchShallow ( this.ViewPanelModel,
                            ( m ) => m.ShowAll,
                            this.InitializePopulateProperties );
    }

    private void InitializeFilterProperties ()
    {
        // Two bars are created before any items. The checkbox and date editors use the first bar's
        // name and group as their first and last arguments, and the button uses the second bar's
        // name.
        this.ViewPanelState ().AddBar ( StringResolver.GetString ( -997585709 ), StringResolver.GetString ( -997585722 ), 0 );
        this.ViewPanelState ().AddBar ( StringResolver.GetString ( -997585749 ), StringResolver.GetString ( -997585766 ), 0 );

        // Bound to ShowAll on the live model; toggling it triggers the watch set up in
        // InitializeShowAllShowByDate.
        this.ViewPanelState ().AddCheckBox ( StringResolver.GetString ( -997585709 ),
                                             StringResolver.GetString ( -997584577 ),
                                             StringResolver.GetString ( -997584594 ),
                                             this.ViewPanelModel,
                                             m => m.ShowAll,
                                             StringResolver.GetString ( -997585722 ) );
        // The literal key "BeginDateLabel" is what InitializePopulateProperties uses to look this
        // item up in BarItems, so the two must stay identical.
        this.ViewPanelState ().AddDateEdit ( StringResolver.GetString ( -997585709 ),
                                             "BeginDateLabel",
                                             StringResolver.GetString ( -997585642 ),
                                             StringResolver.GetString ( -997470788 ),
                                             this.ViewPanelModel,
                                             m => m.BeginDateTime,
                                             StringResolver.GetString ( -997585722 ) );
        // Same pattern as the begin date, keyed "EndDateLabel" and bound to EndDateTime.
        this.ViewPanelState ().AddDateEdit ( StringResolver.GetString ( -997585709 ),
                                             "EndDateLabel",
                                             StringResolver.GetString ( -997585420 ),
                                             StringResolver.GetString ( -997470788 ),
                                             this.ViewPanelModel,
                                             m => m.EndDateTime,
                                             StringResolver.GetString ( -997585722 ) );
        // Placed on the second bar and wired to the stored click handler, which reloads the view.
        this.ViewPanelState ().AddButton ( StringResolver.GetString ( -997585749 ),
                                           StringResolver.GetString ( -997585536 ),
                                           StringResolver.GetString ( -997585766 ),
                                           StringResolver.GetString ( -997585766 ),
                                           StringResolver.GetString ( -997584281 ),
                                           this.OnItemClick );
    }

    private void InitializeColumnProperties ()
    {
        // Only the first four columns (name, status, percent profitable and total profit/loss) are
        // added without a configuration callback; every column after them is passed
        // SetVisible(false) so it starts hidden.
        this.GetGridModel ().AddPlainColumn ( x => x.Name, StringResolver.GetString ( -997511652 ), null );
        this.GetGridModel ().AddPlainColumn ( x => x.Status, StringResolver.GetString ( -997507498 ), null );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.PercentProfitable, StringResolver.GetString ( -997580377 ), null );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalProfitLoss, StringResolver.GetString ( -997580402 ), null );
        // From here on, each trade statistic is added as a hidden column, using the money, percent
        // or plain formatter that fits its value.
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.AnnualizedPercentProfitLoss, StringResolver.GetString ( -997579146 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.AverageBuyTradeExpenseAmount, StringResolver.GetString ( -997579187 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.AverageDaysHeld, StringResolver.GetString ( -997579230 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.AverageLoss, StringResolver.GetString ( -997579254 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.AveragePercentLoss, StringResolver.GetString ( -997579009 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.AveragePercentProfit, StringResolver.GetString ( -997579048 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.AveragePercentProfitLoss, StringResolver.GetString ( -997579065 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.AverageProfit, StringResolver.GetString ( -997579111 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.AverageProfitLoss, StringResolver.GetString ( -997579124 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.AverageSellTradeExpenseAmount, StringResolver.GetString ( -997578890 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.BreakEvenAverageDaysHeld, StringResolver.GetString ( -997578930 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.BreakEvenTradesCount, StringResolver.GetString ( -997578973 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.LosingAverageDaysHeld, StringResolver.GetString ( -997579007 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.LosingTradesCount, StringResolver.GetString ( -997578770 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.PercentLosing, StringResolver.GetString ( -997578808 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.ProfitableAverageDaysHeld, StringResolver.GetString ( -997578817 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPlainColumn ( x => x.Trades.ProfitableTradesCount, StringResolver.GetString ( -997578864 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBrokerageTradeExpenseAmount, StringResolver.GetString ( -997579650 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBuyBrokerageTradeExpenseAmount, StringResolver.GetString ( -997579701 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBuyMarginTradeExpenseAmount, StringResolver.GetString ( -997579752 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBuyNetAmount, StringResolver.GetString ( -997579532 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBuyOtherTradeExpenseAmount, StringResolver.GetString ( -997579567 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalBuyTradeExpenseAmount, StringResolver.GetString ( -997579606 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalFinalMarketExposure, StringResolver.GetString ( -997579647 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalInitialMarketExposure, StringResolver.GetString ( -997579421 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalLoss, StringResolver.GetString ( -997579449 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalMargin, StringResolver.GetString ( -997579466 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalMarginTradeExpenseAmount, StringResolver.GetString ( -997579493 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalOriginalRisk, StringResolver.GetString ( -997579277 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddPercentColumn ( x => x.Trades.TotalPercentProfitLoss, StringResolver.GetString ( -997579299 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalProfit, StringResolver.GetString ( -997579331 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalSellBrokerageTradeExpenseAmount, StringResolver.GetString ( -997579346 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalSellMarginTradeExpenseAmount, StringResolver.GetString ( -997578114 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalSellNetAmount, StringResolver.GetString ( -997578163 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalSellOtherTradeExpenseAmount, StringResolver.GetString ( -997578199 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalSellTradeExpenseAmount, StringResolver.GetString ( -997578235 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalTradeExpenseAmount, StringResolver.GetString ( -997578021 ), c => c.SetVisible ( false ) );
        this.GetGridModel ().AddMoneyColumn ( x => x.Trades.TotalValueAtRisk, StringResolver.GetString ( -997578054 ), c => c.SetVisible ( false ) );
    }

    /// <summary>
    /// The base work runs first, then the live model is copied, so later edits to the live model do
    /// not change what CreateDataSource sees until the next snapshot.
    /// </summary>
    protected override void OnAfterSaveOriginal ()
    {
        base.OnAfterSaveOriginal ();
        this.ViewPanelModelWorkingCopy = this.ViewPanelModel.MakeWorkingCopy ();
    }

    private void InitializePopulateProperties ()
    {
        // Example: ShowAll true gives false here, so both date editors are disabled; ShowAll false
        // enables them.
        bool canEnableBeginEndDateTime = !( this.ViewPanelModel.ShowAll );

        this.ViewPanelState ().BarItems[ "BeginDateLabel" ].IsEnabled = canEnableBeginEndDateTime;
        this.ViewPanelState ().BarItems[ "EndDateLabel" ].IsEnabled = canEnableBeginEndDateTime;
    }

    protected override OptionalValue<TaggedList<TradeGroupUnion, InstanceHolder>> CreateDataSource ()
    {
        // A fresh context is built on every load, so filters added below never pile up across
        // reloads.
        var businessModelState = new BusinessModelContext ( this.GetHost () );

        // With ShowAll true no date filter is added and trades of all dates are considered.
        if ( ! this.ViewPanelModelWorkingCopy.GetShowAll () )
        {
            // Both dates come from the working copy, not the live model, matching the snapshot
            // taken in OnAfterSaveOriginal.
            var filter = new DateRange ( this.ViewPanelModelWorkingCopy.GetBeginDateTime (), this.ViewPanelModelWorkingCopy.GetEndDateTime () );
            businessModelState.TradeFilterList.AddFilter ( SourceDescriptor.FromDataRange ( filter ) );
        }

        // The filter object is built from the context after the optional date filter was added, so
        // it sees that filter.
        var businessModels = new TradeGroupUnionFilter ( businessModelState );

        // The status filter is registered before ApplyFilters runs, so both the status and any
        // date range apply in the same pass.
        businessModels.FilterByStatus ( this.TradeGroupUnionStatusType );
        businessModels.ApplyFilters ();
        // Attaches the filtered models to this panel's dispatcher after filtering is done.
        businessModels.Attach ( this.GetDispatcher () );

        // Wraps the filtered models in a TaggedList tagged with the InstanceHolder from
        // GetInstance, as the base grid's data source.
        return new TaggedList<TradeGroupUnion, InstanceHolder> ( businessModels.BusinessModels, InstanceHolder.GetInstance () );
    }
}
