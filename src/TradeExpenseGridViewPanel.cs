/*
 * Grid panel listing trade expenses, one row per expense with one cell per custom grid column. A
 * toolbar edits a live filter model holding a ShowAll flag and a date range. OnAfterSaveOriginal
 * snapshots that model, and FetchRawRows reads only the snapshot, so the snapshot must exist
 * before rows are fetched. Rows reload when the toolbar button is clicked or when a
 * ReloadTrustDistributions message arrives.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;
using Views;

public sealed class TradeExpenseGridViewPanel : CustomGridBase<ITradeExpense>
{
    private readonly CustomTradeExpenseGridViewPanelModel _customTradeExpenseGridViewPanelModel;

    /// <summary>
    /// FetchRawRows reads filter settings from this snapshot, not from the live toolbar model, so
    /// toolbar edits reach the query only once a new snapshot is taken.
    /// </summary>
    private ExpenseGridSettings _currentCustomTradeExpenseGridViewPanelModel;

    private readonly ModelKey<CustomGridObject> _customGridObjectId;

    /// <summary>
    /// Both handlers are created in CreateEventHandlers and must exist before the subscription and
    /// toolbar button use them.
    /// </summary>
    private WeakEventHandler<MessageEventArgs> _messageReceivedWeakEventHandler;
    private WeakEventHandler<ItemClickEventArgs> _reloadWeakEventHandler;

    public TradeExpenseGridViewPanel(Window window,
                                     ViewContext2 viewProperties,
                                     ModelKey<CustomGridObject> customGridObjectId)
                : base(window, viewProperties, customGridObjectId)
    {
        _customGridObjectId = customGridObjectId;

        _customTradeExpenseGridViewPanelModel = new CustomTradeExpenseGridViewPanelModel();

        // The order matters: the reload button needs its handler, and DoShowAllChanged looks up
        // date editors that CreateToolBarItems adds.
        CreateEventHandlers();
        CreateToolBarItems();
        CreatePropertyChangedLinks();
        // Applies the starting ShowAll state to the date editors once, alongside the watch set up
        // just above.
        DoShowAllChanged();

        ViewPanelState().ViewContent = GetGridModel().Grid;

        AddMessageReceiver();
    }

    private void AddMessageReceiver()
    {
        // Subscribes in this panel's context; Singleton_MessageReceived still checks the message
        // type before reloading.
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTrustDistributions, GetContext(), _messageReceivedWeakEventHandler, true);
    }

    private void CreateEventHandlers()
    {
        _messageReceivedWeakEventHandler = new WeakEventHandler<MessageEventArgs>(Singleton_MessageReceived);
        // The reload button ignores its click arguments and simply calls LoadView.
        _reloadWeakEventHandler = new WeakEventHandler<ItemClickEventArgs>((sender, args) => LoadView());
    }

    private void CreatePropertyChangedLinks()
    {
        GetPropertyChangedLinks().WatchShallow(_customTradeExpenseGridViewPanelModel, model => model.ShowAll, DoShowAllChanged);
    }

    private void CreateToolBarItems()
    {
        // Both bars are added before the controls, because each control names the bar it goes on.
        // The keys given to the two date editors are the ones DoShowAllChanged later looks up.
        ViewPanelState().AddBar(StringResolver.GetString(-997583783), StringResolver.GetString(-997583803), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);
        ViewPanelState().AddCheckBox(StringResolver.GetString(-997583783), StringResolver.GetString(-997584577), StringResolver.GetString(-997584594), _customTradeExpenseGridViewPanelModel, model => model.ShowAll, StringResolver.GetString(-997583803));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997583783), StringResolver.GetString(-997585630), StringResolver.GetString(-997585642), StringResolver.GetString(-997470788), _customTradeExpenseGridViewPanelModel, model => model.BeginDateTime, StringResolver.GetString(-997583803));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997583783), StringResolver.GetString(-997585662), StringResolver.GetString(-997585420), StringResolver.GetString(-997470788), _customTradeExpenseGridViewPanelModel, model => model.EndDateTime, StringResolver.GetString(-997583803));
        ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536), StringResolver.GetString(-997585766), StringResolver.GetString(-997585766), StringResolver.GetString(-997584281), _reloadWeakEventHandler);
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        // Freezes the current filter settings as the working copy that later fetches query with.
        _currentCustomTradeExpenseGridViewPanelModel = _customTradeExpenseGridViewPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<ValueWithArguments<ITradeExpense>, InstanceHolder>> FetchRawRows()
    {
        var portfolioManagerModel = new BusinessModelContext(GetHost());
        // When ShowAll is off, the data range is narrowed to the snapshot's begin and end dates
        // before any rows load.
        if (!_currentCustomTradeExpenseGridViewPanelModel.ShowAll())
        {
            var dateTimeRange = new DateRange(_currentCustomTradeExpenseGridViewPanelModel.BeginDate(), _currentCustomTradeExpenseGridViewPanelModel.EndDate());
            portfolioManagerModel.DataRange.ApplyDates(true, dateTimeRange);
        }
        CustomGridObject customGridObject;
        // A missing grid object is logged and returns an empty result instead of rows.
        if (!portfolioManagerModel.Session.TryGetObject(_customGridObjectId, out customGridObject))
        {
            LogMessage(MessageType.Error, "Item does not exist!");
            return ResultFactory.Empty();
        }
        return new TaggedList<ValueWithArguments<ITradeExpense>, InstanceHolder>(LoadTradeExpenseRows(portfolioManagerModel, customGridObject), InstanceHolder.GetInstance());
    }

    private static IReadOnlyList<ValueWithArguments<ITradeExpense>> LoadTradeExpenseRows(BusinessModelContext portfolioManagerModel, CustomGridObject customGridObject)
    {
        var tradeExpenseProjection = new TradeExpenseProjection(portfolioManagerModel);
        var tradeExpenseRows = new List<ValueWithArguments<ITradeExpense>>();
        var gridParameterEditor = new GridParameterEditor(portfolioManagerModel, customGridObject);
        BindableList<CustomGridColumn> columns = gridParameterEditor.BusinessModels;
        // Sorting by Order makes each row's parameter array match the column positions, and the
        // same sorted list is reused for every expense.
        List<CustomGridColumn> orderedColumns = CollectionExtensions.AsReusable(columns.OrderBy(column => column.Order));
        // There is one row per expense in the projection, so no expenses gives an empty list, not
        // an empty result.
        for (var i = 0; i < tradeExpenseProjection.BusinessModels.Count; i++)
        {
            ITradeExpense tradeExpense = tradeExpenseProjection.BusinessModels[i];
            object[] parameters = LoadColumnParameters(orderedColumns, tradeExpense);
            var tradeExpenseRow = new ValueWithArguments<ITradeExpense>(tradeExpense, parameters);
            tradeExpenseRows.Add(tradeExpenseRow);
        }
        return tradeExpenseRows;
    }

    private static object[] LoadColumnParameters(IReadOnlyList<CustomGridColumn> list, ITradeExpense tradeExpense)
    {
        var tickerColumnParameters = new object[list.Count];
        for (var i = 0; i < list.Count; i++)
        {
            CustomGridColumn column = list[i];
            // The expense and the column's Parameters go through FillExportRows before
            // CalculatedOutput is read. Because the same column objects serve every row, each cell
            // value is taken right after its own call.
            TradeExpenseExporter.FillExportRows(tradeExpense, ChartSeriesFactory.Yield<ObservableDictionary<string, object>>(column.Parameters));
            tickerColumnParameters[i] = column.CalculatedOutput;
        }
        return tickerColumnParameters;
    }

    private void DoShowAllChanged()
    {
        // Date editors are enabled only while ShowAll is off, which matches FetchRawRows applying
        // dates only in that case.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !_customTradeExpenseGridViewPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !_customTradeExpenseGridViewPanelModel.ShowAll;
    }

    private void Singleton_MessageReceived(object sender, MessageEventArgs message)
    {
        // Only a ReloadTrustDistributions message reloads the view; any other message is ignored.
        if (message.Message == Views.ReloadRequestType.ReloadTrustDistributions)
        {
            LoadView();
        }
    }
}
