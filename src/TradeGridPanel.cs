/*
 * Shows trades as grid rows grouped by ticker, with one computed value per configured column.
 * FetchRawRows loads trades for the current settings, and GetTrades evaluates each column for each
 * trade through CalculateReflectionValue. The toolbar edits _model and a filter model, while
 * loading reads working copies that are refreshed only in OnAfterSaveOriginal. Reload messages
 * from the message bus either reload the whole view or, for a single ticker, reapply quotes and
 * recompute only that ticker's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;
using PortfolioManager.UI.Window.SelectTradeFilter;
using Views;

public sealed class TradeGridPanel : GroupedItemsBase<TickerObjectId, TradeBase>
{
    /// <summary>
    /// _model is what the toolbar controls bind to; _modelWorking is the snapshot that FetchRawRows
    /// and quote updates read, so edits take effect only after a save replaces it.
    /// </summary>
    private readonly CustomTradeGridViewPanelModel _model;
    private CustomTradeGridState _modelWorking;
    private readonly TradesFilterModel _tradesFilterModel;
    private TradesFilterSnapshot _tradesFilterModelWorking;

    private readonly ModelKey<CustomGridObject> _customGridObjectId;

    private WeakEventHandler<MessageEventArgs> _reloadMessageChange;
    private WeakEventHandler<ItemClickEventArgs> _itemClickInfo;
    private WeakEventHandler<ItemClickEventArgs> _itemClickFilter;
    /// <summary>
    /// Column calculators cached by RaiseReloadTicker on first use and kept for later single-ticker
    /// updates; FetchRawRows builds its own list instead.
    /// </summary>
    private IReadOnlyList<CustomGridColumn> _customGridColumns;

    /// <summary>
    /// The selector passed to the base keys each trade by its ticker key; RaiseReloadTicker looks
    /// rows up by a TickerObjectId parsed from the message.
    /// </summary>
    public TradeGridPanel(System.Windows.Window parentView,
        ViewContext2 viewContext,
        ModelKey<CustomGridObject> customGridObjectId) : base(parentView, viewContext, customGridObjectId, o => o.Ticker.TickerKey)
    {
        _customGridObjectId = customGridObjectId;

        _model = new CustomTradeGridViewPanelModel();
        _modelWorking = _model.MakeWorkingCopy();
        _tradesFilterModel = new TradesFilterModel();

        // CreateHandlers must run first, because ComponentLinker passes the click handlers to the
        // buttons and subscribeMessageReload passes the reload handler, which would otherwise
        // still be null. CustomizeComponents then needs the bar items that ComponentLinker added.
        CreateHandlers();
        ComponentLinker();
        PropertyChangeLinker();
        CustomizeComponents();

        ViewPanelState().ViewContent = GetGridModel().Grid;
        subscribeMessageReload();
    }

    private void subscribeMessageReload()
    {
        // All four request types share one handler, which sorts them out in receiveReloadMessage.
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadOpenTrades, GetContext(), _reloadMessageChange, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadCloseTrades, GetContext(), _reloadMessageChange, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTickers, GetContext(), _reloadMessageChange, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTicker, GetContext(), _reloadMessageChange, true);
    }

    private void CreateHandlers()
    {
        _reloadMessageChange = new WeakEventHandler<MessageEventArgs>(receiveReloadMessage);
        // The filter button opens the filter window as an owned dialog editing _tradesFilterModel;
        // the info button reloads the view.
        _itemClickFilter = new WeakEventHandler<ItemClickEventArgs>((a, b) => DialogHelper.ShowOwnedDialog(OpenTradeFilter, GetWindow()));
        _itemClickInfo = new WeakEventHandler<ItemClickEventArgs>((a, b) => { LoadView(); });
    }

    private void receiveReloadMessage(object sender, MessageEventArgs e)
    {
        // Open trade, closed trade and ticker list changes rebuild the whole view; a single-ticker
        // message only refreshes that ticker's rows.
        if (e.Message == Views.ReloadRequestType.ReloadOpenTrades
            || e.Message == Views.ReloadRequestType.ReloadCloseTrades
            || e.Message == Views.ReloadRequestType.ReloadTickers)
            LoadView();

        else if (e.Message == Views.ReloadRequestType.ReloadTicker)
            RaiseReloadTicker(e);
    }

    private void RaiseReloadTicker(MessageEventArgs reloadMessage)
    {
        var ticker = TickerObjectId.FromStringArray(reloadMessage.Data);
        // A ticker with no rows in the current grid is ignored.
        if (GetGroups().TryGetValue(ticker, out IReadOnlyCollection<RowBinding<TradeBase>> trades))
        {
            // Columns are built once, ordered by Order as in GetTrades, so each value lands at the
            // same index as when the rows were loaded. If the custom grid object can't be found,
            // the update stops and nothing is cached, so the next message tries again.
            if (_customGridColumns == null)
            {
                var state = new LazyDataContext(GetHost().GetUserKey(), false, false);
                if (!state.TryGetObject(_customGridObjectId, out CustomGridObject param))
                    return;
                var columnTradeCalculator = new GridParameterEditor(new BusinessModelContext(GetHost(), state.GetSessionProvider()), param);
                _customGridColumns =
                    CollectionExtensions.AsReusable(columnTradeCalculator.BusinessModels.OrderBy(e => e.Order));
            }

            foreach (var trade in trades)
            {
                bool isApplicable = TickerQuoteUpdater.TryApplyTickerQuote(
                    GetHost().GetDataFeedEngine(),
                    trade.Source, _modelWorking.GetTickerQuotesType());

                // Trades whose quote could not be applied are skipped, and their row values are
                // not recomputed.
                if (!isApplicable) continue;
                object[] reflectionResult =
                    CalculateReflectionValue(_customGridColumns, trade.Source);

                ValidateRow(trade, reflectionResult);
            }
        }
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        // Refreshing both working copies after a save is what makes toolbar and filter edits
        // visible to the next FetchRawRows.
        _modelWorking = _model.MakeWorkingCopy();
        _tradesFilterModelWorking = _tradesFilterModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<ValueWithArguments<TradeBase>, InstanceHolder>> FetchRawRows()
    {
        var state = new BusinessModelContext(GetHost(),
            settings => settings.SetTickerQuotesType(_modelWorking.GetTickerQuotesType()));
        // The date range and the user's trade filters are added only when ShowAll is off; with
        // ShowAll on, no filters are added here.
        if (!_modelWorking.GetShowAll())
        {
            var dateTimeInterval = new DateRange(
                _modelWorking.GetBeginDateTime(),
                _modelWorking.GetEndDateTime());
            state.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateTimeInterval));
            _tradesFilterModelWorking.ApplyFilters(state.TradeFilterList);
        }

        // A missing custom grid object is logged and yields an empty result instead of an
        // exception.
        if (!state.Session.TryGetObject(_customGridObjectId, out CustomGridObject customGridObject))
        {
            LogMessage(MessageType.Error, StringResolver.GetString(-997583358));
            return ResultFactory.Empty();
        }
        IReadOnlyList<ValueWithArguments<TradeBase>> frozenBase =
            GetTrades(state, customGridObject);
        return new TaggedList<ValueWithArguments<TradeBase>, InstanceHolder>(frozenBase, InstanceHolder.GetInstance());
    }

    private static IReadOnlyList<ValueWithArguments<TradeBase>> GetTrades(BusinessModelContext state,
        CustomGridObject customGridObject)
    {
        var trades = new TradesList(state, state.Session.UserObject.CurrencyObject, state.TradeFilterList);
        var tradeBases = new List<ValueWithArguments<TradeBase>>();
        GridParameterEditor customGridCalculator = new GridParameterEditor(state, customGridObject);

        // Sorting by Order makes array index k hold the k-th column: for Order values 2, 0, 1, the
        // column with Order 0 fills index 0.
        var columnTradeCalculator = CollectionExtensions.AsReusable(customGridCalculator.BusinessModels.OrderBy(e => e.Order));

        for (int i = 0; i < trades.Count; i++)
        {
            TradeBase trade = trades.BusinessModels[i];

            object[] reflectionResult = CalculateReflectionValue(columnTradeCalculator, trade);

            ValueWithArguments<TradeBase> data = new ValueWithArguments<TradeBase>(trade, reflectionResult);

            tradeBases.Add(data);
        }

        return tradeBases;
    }

    /// <summary>
    /// For each column, AddTradeFields is called with the trade and that column's parameters before
    /// the column's CalculatedOutput is read. The result has one entry per column and is empty when
    /// there are no columns.
    /// </summary>
    private static object[] CalculateReflectionValue(IReadOnlyList<CustomGridColumn> columnTradeCalculator, TradeBase trade)
    {
        object[] reflectionResult = new object[columnTradeCalculator.Count];

        for (int k = 0; k < columnTradeCalculator.Count; k++)
        {
            var column = columnTradeCalculator[k];

            TradeExportMapper.AddTradeFields(trade, ChartSeriesFactory.Yield(column.Parameters));

            reflectionResult[k] = column.CalculatedOutput;
        }

        return reflectionResult;
    }

    private void CustomizeComponents()
    {
        // These keys match the two date editors added in ComponentLinker, so the dates can be
        // edited only while ShowAll is off.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !_model.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !_model.ShowAll;
    }

    private System.Windows.Window OpenTradeFilter() => new SelectTradeFilterWindow(GetHost().GetUserKey(), _tradesFilterModel);

    private void ComponentLinker()
    {
        ViewPanelState().AddBar(StringResolver.GetString(-997584098), StringResolver.GetString(-997584123), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

        ViewPanelState().AddComboBox(StringResolver.GetString(-997584098), StringResolver.GetString(-997584824),
            StringResolver.GetString(-997584845), typeof(TickerQuotesType), _model, m => m.TickerQuotesType,
            StringResolver.GetString(-997584123));
        ViewPanelState().AddCheckBox(StringResolver.GetString(-997585709), StringResolver.GetString(-997584577),
            StringResolver.GetString(-997584594), _model, m => m.ShowAll,
            StringResolver.GetString(-997585722));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585630),
            StringResolver.GetString(-997585642), StringResolver.GetString(-997470788), _model, m => m.BeginDateTime,
            StringResolver.GetString(-997585722));
        ViewPanelState().AddDateEdit(StringResolver.GetString(-997585709), StringResolver.GetString(-997585662),
            StringResolver.GetString(-997585420), StringResolver.GetString(-997470788), _model, m => m.EndDateTime,
            StringResolver.GetString(-997585722));

        ViewPanelState().AddButton(StringResolver.GetString(-997585709), StringResolver.GetString(-997585426),
            StringResolver.GetString(-997585460), StringResolver.GetString(-997585722),
            StringResolver.GetString(-997585496), _itemClickFilter);
        ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766), StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281), _itemClickInfo);
    }

    private void PropertyChangeLinker()
    {
        // Re-running CustomizeComponents whenever ShowAll changes keeps the date editors' enabled
        // state in step with the checkbox.
        GetPropertyChangedLinks().WatchShallow(_model, m => m.ShowAll, CustomizeComponents);
    }
}
