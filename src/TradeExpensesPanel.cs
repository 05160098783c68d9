/*
 * Grid panel that lists trade expenses, with a toolbar holding a "show all" checkbox, begin and
 * end date editors and a refresh button. The constructor builds the columns, the bars and a watch
 * on ShowAll, which enables or disables the date editors. The refresh button calls LoadView.
 * CreateDataSource then filters by the working copy taken in OnAfterSaveOriginal, not by the live
 * toolbar model. Because of this, OnAfterSaveOriginal must run before any data is created.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeExpense;

public sealed class TradeExpensesPanel : GridWindowBase<ITradeExpense, InstanceHolder>
{
    #region constants

    private const string PanelName = "TradeExpenseGrid";
    private const string DateRangeBar = "DateRangeBar";
    private const string DateRangeBarCaption = "Date range";
    private const string RefreshBar = "RefreshBar";
    private const string RefreshBarCaption = "Refresh";
    private const string ShowAllTradesItem = "ShowAllTrades";
    private const string ShowAllTradesCaption = "Show all trades";
    private const string BeginDateTimeItem = "BeginDateTime";
    private const string BeginDateTimeCaption = "Begin";
    private const string EndDateTimeItem = "EndDateTime";
    private const string EndDateTimeCaption = "End";
    private const string DateEditFormat = "d";
    private const string RefreshItem = "ShowTradesBeginEndDateRange";
    private const string RefreshGlyph = "Refresh";
    private const string TransactionDateTimeHeader = "Date";
    private const string TradeExpenseTypeHeader = "Type";
    private const string NameHeader = "Name";
    private const string AmountHeader = "Amount";

    #endregion

    #region fields

    /// <summary>
    /// Live view model that the toolbar checkbox and date editors are bound to.
    /// </summary>
    private readonly TradeExpensesGridViewPanelModel _tradeExpensesGridViewPanelModel;
    /// <summary>
    /// Snapshot of the view model that CreateDataSource reads. It is null until OnAfterSaveOriginal
    /// has run.
    /// </summary>
    private TradeExpensesWorkingCopy _tradeExpensesWorkingCopy;
    /// <summary>
    /// Kept in a field because BindBarItems passes it to the refresh button.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> _showTradesBeginEndDateRangeEventHandler;

    #endregion

    #region constructors

    public TradeExpensesPanel(Window window, ViewContext2 viewContext)
        : base(window, viewContext, PanelName)
    {
        _tradeExpensesGridViewPanelModel = new TradeExpensesGridViewPanelModel();

        // Order matters: the handler must exist before BindBarItems hands it to the button. The
        // bar items must exist before SetTradesDateRangeBarItemState looks them up by name.
        BarManagerEvents();
        BindTradeExpenseColumns();
        BindBarItems();
        BindTradeExpensesGridViewPanelModel();
        SetTradesDateRangeBarItemState();

        // The grid becomes the panel's visible content.
        ViewPanelState().ViewContent = GetGridModel().Grid;
    }

    #endregion

    #region methods

    private void BarManagerEvents()
    {
        _showTradesBeginEndDateRangeEventHandler =
            new WeakEventHandler<ItemClickEventArgs>((sender, eventArgs) => LoadView());
    }

    private void BindTradeExpensesGridViewPanelModel()
    {
        // Each ShowAll change re-runs SetTradesDateRangeBarItemState, so the date editors follow
        // the checkbox.
        GetPropertyChangedLinks()
            .WatchShallow(_tradeExpensesGridViewPanelModel, viewModel => viewModel.ShowAll,
                SetTradesDateRangeBarItemState);
    }

    private void BindBarItems()
    {
        ViewPanelState().AddBar(DateRangeBar, DateRangeBarCaption, 0);
        ViewPanelState().AddBar(RefreshBar, RefreshBarCaption, 0);
        // The checkbox and both date editors are tied to the view model's ShowAll, BeginDateTime
        // and EndDateTime, and placed on the date range bar.
        ViewPanelState().AddCheckBox(DateRangeBar, ShowAllTradesItem, ShowAllTradesCaption,
            _tradeExpensesGridViewPanelModel, viewModel => viewModel.ShowAll, DateRangeBarCaption);
        ViewPanelState().AddDateEdit(DateRangeBar, BeginDateTimeItem, BeginDateTimeCaption, DateEditFormat,
            _tradeExpensesGridViewPanelModel, viewModel => viewModel.BeginDateTime, DateRangeBarCaption);
        ViewPanelState().AddDateEdit(DateRangeBar, EndDateTimeItem, EndDateTimeCaption, DateEditFormat,
            _tradeExpensesGridViewPanelModel, viewModel => viewModel.EndDateTime, DateRangeBarCaption);
        // Clicking the button goes through the weak handler to LoadView.
        ViewPanelState().AddButton(RefreshBar, RefreshItem, RefreshBarCaption, RefreshBarCaption, RefreshGlyph,
            _showTradesBeginEndDateRangeEventHandler);
    }

    private void BindTradeExpenseColumns()
    {
        GetGridModel().AddPlainColumn(tradeExpense => tradeExpense.TransactionDateTime, TransactionDateTimeHeader, null);
        GetGridModel().AddPlainColumn(tradeExpense => tradeExpense.TradeExpenseType, TradeExpenseTypeHeader, null);
        GetGridModel().AddPlainColumn(tradeExpense => tradeExpense.Name, NameHeader, null);
        GetGridModel().AddMoneyColumn(tradeExpense => tradeExpense.Amount, AmountHeader, null);
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        // The snapshot freezes the current toolbar settings for the next CreateDataSource.
        _tradeExpensesWorkingCopy = _tradeExpensesGridViewPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<ITradeExpense, InstanceHolder>> CreateDataSource()
    {
        var tradeExpensesCriteria = new BusinessModelContext(GetHost());
        // With ShowAll set, no date filter is added. Otherwise the same range both restricts the
        // context's dates and is added as a trade filter. For example, a begin of the 1st and an
        // end of the 31st limit both to that span.
        if (!_tradeExpensesWorkingCopy.ShowAll)
        {
            var dateTimeRange = new DateRange(_tradeExpensesWorkingCopy.BeginDateTime,
                _tradeExpensesWorkingCopy.EndDateTime);
            tradeExpensesCriteria.DataRange.ApplyDates(true, dateTimeRange);
            tradeExpensesCriteria.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateTimeRange));
        }

        var businessModelsHandler = new TradeExpenseProjection(tradeExpensesCriteria);
        // Attached to the panel's dispatcher before its BusinessModels are handed to the grid
        // list.
        businessModelsHandler.Attach(GetDispatcher());
        return new TaggedList<ITradeExpense, InstanceHolder>(businessModelsHandler.BusinessModels,
            InstanceHolder.GetInstance());
    }

    private void SetTradesDateRangeBarItemState()
    {
        // The editors are enabled only when ShowAll is off. For example, checking "show all" greys
        // out both Begin and End.
        ViewPanelState().BarItems[BeginDateTimeItem].IsEnabled =
            !_tradeExpensesGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[EndDateTimeItem].IsEnabled =
            !_tradeExpensesGridViewPanelModel.ShowAll;
    }

    #endregion
}
