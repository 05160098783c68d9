/*
 * A chart panel whose toolbar lets the user pick a base currency, a trade filter mode, a date
 * range and a trade filter, and then draws one return series for the trades that pass. The
 * constructor creates the click handlers before it builds the toolbar, because the buttons take
 * those handlers. Changing the line chart's quote type resets the date range. SetLoadingState
 * snapshots the toolbar model and the filter model, and CreateDataSource reads only those
 * snapshots, so it depends on SetLoadingState having run first. Each failed precondition in
 * CreateDataSource logs a message and returns an empty result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Chart.Line;
using PortfolioManager.UI.Window.SelectTradeFilter;
using Views;

public sealed class MaximumDrawdownChartPanel : ChartPanelBase
{
    /// <summary>
    /// The toolbar combo boxes and date edits are bound to this model, so user edits land here
    /// directly.
    /// </summary>
    private readonly MaximumDrawdownChartViewPanelModel _viewPanelModel;
    /// <summary>
    /// Snapshot taken in SetLoadingState, so CreateDataSource reads values frozen at that
    /// point rather than the live toolbar model.
    /// </summary>
    private MaximumDrawdownSettings _workingSettings;
    /// <summary>
    /// The trade filter dialog edits this model. Its changes reach the chart only through the
    /// snapshot taken at the next load.
    /// </summary>
    private readonly TradesFilterModel _tradesFilterModel;
    /// <summary>
    /// Filled in SetLoadingState and later applied to the context's trade filter list, after the
    /// built-in filters.
    /// </summary>
    private TradesFilterSnapshot _workingFilter;
    /// <summary>
    /// Kept in fields so the same instances exist when InitializeMainBar passes them to the toolbar
    /// buttons.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> _refreshClickHandler;
    private WeakEventHandler<ItemClickEventArgs> _filterClickHandler;

    /// <summary>
    /// Resolves the same string id that CreateDataSource uses as the series label.
    /// </summary>
    public static string CachedTextFirst = StringResolver.GetString(-997584704);
    public static string CachedTextSecond = StringResolver.GetString(-997584727);

    public MaximumDrawdownChartPanel(Window owner, ViewContext2 context) : base(owner, context)
    {
        // The panel starts on the session user's own currency with no trade filter mode
        // restriction.
        _viewPanelModel = new MaximumDrawdownChartViewPanelModel
        {
            BaseCurrencyObject = GetSession().UserObject.CurrencyObject,
            TradeFilterModeType = TradeFilterModeType.All
        };
        _tradesFilterModel = new TradesFilterModel();
        // Handlers must exist before InitializeMainBar hands them to AddButton. UpdateDateRange
        // runs last to fill the initial begin and end dates.
        InitializeClickHandlers();
        InitializeMainBar();
        InitializeBindings();
        UpdateDateRange();
    }

    private void InitializeBindings()
    {
        var links = GetPropertyChangedLinks();
        LineChartViewPanelModel lineChartModel = GetLineChartModel();
        // When the line chart's TickerQuotesType changes, UpdateDateRange runs again and
        // overwrites any dates the user picked.
        links.WatchShallow(lineChartModel, m => m.TickerQuotesType, UpdateDateRange);
    }

    private void InitializeClickHandlers()
    {
        _refreshClickHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            LoadView();
        });
        _filterClickHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) =>
        {
            // The dialog edits _tradesFilterModel directly. A load that is already running keeps
            // the snapshot it took earlier.
            DialogHelper.ShowOwnedDialog(CreateTradeFilterWindow, GetWindow());
        });
    }

    private void InitializeMainBar()
    {
        // Each control below names its bar by repeating that bar's first string and ends with the
        // bar's second string. Renaming a bar therefore means changing every control that uses it.
        ViewPanelState().AddBar(StringResolver.GetString(-997585695), StringResolver.GetString(-997495207), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997585709), StringResolver.GetString(-997585722), 1);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 1);

        // Lists the session's currencies by Name and writes the choice to BaseCurrencyObject.
        ViewPanelState().AddComboBox<CurrencyObject, MaximumDrawdownChartViewPanelModel>(
            StringResolver.GetString(-997585695),
            StringResolver.GetString(-997585784),
            StringResolver.GetString(-997585549),
            GetSession().GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection,
            c => c.Name,
            _viewPanelModel,
            m => m.BaseCurrencyObject,
            StringResolver.GetString(-997495207));

        // The choices come from the values of the TradeFilterModeType enum.
        ViewPanelState().AddComboBox<MaximumDrawdownChartViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringResolver.GetString(-997585569),
            StringResolver.GetString(-997585606),
            typeof(TradeFilterModeType),
            _viewPanelModel,
            m => m.TradeFilterModeType,
            StringResolver.GetString(-997585722));

        ViewPanelState().AddDateEdit<MaximumDrawdownChartViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringResolver.GetString(-997585630),
            StringResolver.GetString(-997585642),
            StringResolver.GetString(-997470788),
            _viewPanelModel,
            m => m.BeginDateTime,
            StringResolver.GetString(-997585722));

        ViewPanelState().AddDateEdit<MaximumDrawdownChartViewPanelModel>(
            StringResolver.GetString(-997585709),
            StringResolver.GetString(-997585662),
            StringResolver.GetString(-997585420),
            StringResolver.GetString(-997470788),
            _viewPanelModel,
            m => m.EndDateTime,
            StringResolver.GetString(-997585722));

        ViewPanelState().AddButton(
            StringResolver.GetString(-997585709),
            StringResolver.GetString(-997585426),
            StringResolver.GetString(-997585460),
            StringResolver.GetString(-997585722),
            StringResolver.GetString(-997585496),
            _filterClickHandler);

        ViewPanelState().AddButton(
            StringResolver.GetString(-997585749),
            StringResolver.GetString(-997585536),
            StringResolver.GetString(-997584269),
            StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281),
            _refreshClickHandler);
    }

    /// <summary>
    /// Both dates are cut to midnight with .Date. For end of day, begin is today minus the
    /// end-of-day look-back and end is today plus the look-ahead. With a 30-day look-back and a
    /// 1-day look-ahead at 15:00 on the 10th, the range runs from midnight 30 days earlier to
    /// midnight on the 11th.
    /// </summary>
    private void UpdateDateRange()
    {
        TimeSpan lookAhead = DateOffsets.GetLookAhead();
        switch (GetLineChartModel().TickerQuotesType)
        {
            case TickerQuotesType.EndOfDay:
                _viewPanelModel.BeginDateTime = DateTime.Now.Subtract(DateOffsets.GetEndOfDayLookBack()).Date;
                _viewPanelModel.EndDateTime = DateTime.Now.Add(lookAhead).Date;
                return;
            case TickerQuotesType.Realtime:
                _viewPanelModel.BeginDateTime = DateTime.Now.Subtract(DateOffsets.GetRealtimeLookBack()).Date;
                _viewPanelModel.EndDateTime = DateTime.Now.Add(lookAhead).Date;
                return;
            case TickerQuotesType.Tick:
                // Tick mode uses the look-ahead on both sides, which gives a window centred on
                // today.
                _viewPanelModel.BeginDateTime = DateTime.Now.Subtract(lookAhead).Date;
                _viewPanelModel.EndDateTime = DateTime.Now.Add(lookAhead).Date;
                return;
        }
        // Reached only for a quote type outside the three cases above.
        throw new InvalidEnumException(GetLineChartModel().TickerQuotesType, StringResolver.GetString(-997584332));
    }

    protected override void SetLoadingState()
    {
        base.SetLoadingState();
        // The snapshots are taken after the base state is set, so the toolbar can change later
        // without affecting the running load.
        _workingSettings = _viewPanelModel.MakeWorkingCopy();
        _workingFilter = _tradesFilterModel.MakeWorkingCopy();
    }

    protected override OptionalValue<IEnumerable<SeriesData>> CreateDataSource()
    {
        DateTime beginDate = _workingSettings.GetBeginDate();
        DateTime endDate = _workingSettings.GetEndDate();
        // The comparison is strict: a begin date equal to the end date skips the calculation and
        // falls through to the warning.
        if (beginDate < endDate)
        {
            if (_workingSettings.GetBaseCurrency() != null)
            {
                ModelKey<CurrencyObject> currencyKey = _workingSettings.GetBaseCurrency().TypeSafeCurrencyObjectID;
                // Unlike the other inputs, the quote type is read live here rather than from the
                // snapshot.
                TickerQuotesType quoteType = GetTickerQuotesOptions().GetTickerQuotes();
                TradeFilterModeType filterMode = _workingSettings.GetTradeFilterMode();
                var context = new BusinessModelContext(GetHost(), settings =>
                {
                    settings.SetTickerQuotesType(quoteType);
                    settings.SetIsEnabled(false);
                });

                CurrencyObject currency;
                // The snapshot's currency is looked up again by key in the new context's session.
                // If it is missing, the currency name is logged as an error.
                if (!context.Session.TryGetObject(currencyKey, out currency))
                {
                    LogMessage(MessageType.Error, StringResolver.GetString(-997584371) + _workingSettings.GetBaseCurrency().Name);
                    return ResultFactory.Empty();
                }

                // The same range both limits the context's data and filters trades. The filter
                // list receives the mode filter first, then the date filter, then the user's
                // snapshot filters.
                ITimeValidator dateRange = new DateRange(beginDate, endDate);
                context.DataRange.ApplyDates(true, dateRange);
                context.TradeFilterList.AddFilter(SourceDescriptor.FromFilterMode(filterMode));
                context.TradeFilterList.AddFilter(SourceDescriptor.FromDataRange(dateRange));
                _workingFilter.ApplyFilters(context.TradeFilterList);

                var tradesList = new TradesList(context, currency, context.TradeFilterList);
                // An empty trade list skips the calculator and logs an info message instead.
                if (tradesList.Count > 0)
                {
                    // The calculator gets the context's business-model wrapper for the resolved
                    // currency, together with the snapshot dates.
                    var calculator = new DrawdownCalculator(context, tradesList, quoteType,
                        context.BusinessModelCache.GetOrCreateCurrency(currency), beginDate, endDate);
                    IReadOnlyList<TrackedValue<double>> points = calculator.ComputeReturnSeries();
                    var series = new SeriesData
                    {
                        Label = StringResolver.GetString(-997584704),
                        Points = points
                    };
                    // ChartSeriesFactory.Yield wraps the single series into the sequence the chart
                    // expects.
                    return ResultFactory.Success<IEnumerable<SeriesData>>(ChartSeriesFactory.Yield(series));
                }

                LogMessage(MessageType.Info, StringResolver.GetString(-997584165));
                return ResultFactory.Empty();
            }
        }

        // Reached when the begin date is not before the end date, or when no base currency is set.
        LogMessage(MessageType.Warning, StringResolver.GetString(-997584210));
        return ResultFactory.Empty();
    }

    private Window CreateTradeFilterWindow()
    {
        // The window receives the live filter model, not the snapshot.
        return new SelectTradeFilterWindow(GetHost().GetUserKey(), _tradesFilterModel);
    }
}
