/*
 * Loads the summary panel's reports. SetLoadingState takes filterState from summaryModel, and
 * CreateDataSource builds a BusinessModelContext from it: ConfigureContext sets the ticker quotes
 * type and ApplyDateFilters adds trade filters. It then gathers the accounts, the trades list,
 * trade groups, trade group unions, dividends and trust distributions into one list. SetViewState
 * notifies each returned item. filterState must be assigned before CreateDataSource runs, because
 * both ApplyDateFilters and ConfigureContext read it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PortfolioManager.BusinessModel;

public sealed partial class SummaryPanelBinder : ModelPageBase
{
    protected override void SetLoadingState()
    {
        base.SetLoadingState();
        // Assigned after the base call and before loading, so that the context callbacks read the
        // filter settings captured here.
        filterState = summaryModel.MakeWorkingCopy();
    }

    protected override OptionalValue<IEnumerable<object>> CreateDataSource()
    {
        // ConfigureContext is handed over as a callback that copies the ticker quotes type from
        // filterState into the context's settings.
        var ctx = new BusinessModelContext(viewContext, ConfigureContext);
        // Filters must be added before the lists are built, since TradesList is given
        // ctx.TradeFilterList directly.
        ApplyDateFilters(ctx);

        var reports = new List<object>();

        var tradesList = new TradesList(ctx, ctx.Session.UserObject.CurrencyObject, ctx.TradeFilterList);
        var accountsList = new AccountFilter(ctx);
        var tradeGroupsList = new TradeGroupSelector(ctx);
        var tradeGroupUnionList = new TradeGroupUnionFilter(ctx);
        var dividendsList = new DividendsList(ctx, ctx.Session.UserObject.CurrencyObject);
        var trustDistributionsList = new TrustDistributionsList(ctx, ctx.Session.UserObject.CurrencyObject);

        // The list order sets the order of the results: each account, then the one trades list,
        // each trade group, each union, dividends, and trust distributions last.
        foreach (var account in accountsList.BusinessModels)
            reports.Add(account);

        reports.Add(tradesList);

        foreach (var tradeGroup in tradeGroupsList.BusinessModels)
            reports.Add(tradeGroup);

        foreach (var tradeGroupUnion in tradeGroupUnionList.BusinessModels)
            reports.Add(tradeGroupUnion);

        reports.Add(dividendsList);
        reports.Add(trustDistributionsList);

        // Each list is attached to the view's dispatcher only after all reports have been
        // collected.
        accountsList.Attach(GetDispatcher());
        tradeGroupsList.Attach(GetDispatcher());
        tradeGroupUnionList.Attach(GetDispatcher());
        dividendsList.Attach(GetDispatcher());
        trustDistributionsList.Attach(GetDispatcher());

        // The list becomes an OptionalValue through an implicit conversion.
        return reports;
    }

    private void ApplyDateFilters(BusinessModelContext ctx)
    {
        // When ShowAll is set, no filter is added and the context keeps its defaults. Otherwise
        // both a mode filter and a date filter built from the same begin and end dates are added.
        if (!filterState.GetShowAll())
        {
            var modeFilter = SourceDescriptor.FromFilterMode(filterState.GetTradeFilterModeType());
            var dateRange = new DateRange(filterState.GetBeginDateTime(), filterState.GetEndDateTime());
            var dateFilter = SourceDescriptor.FromDataRange(dateRange);

            ctx.TradeFilterList.AddFilter(modeFilter);
            ctx.TradeFilterList.AddFilter(dateFilter);
            ctx.DataRange.ApplyDates(true, dateRange);
        }
    }

    protected override void SetViewState(OptionalValue<IEnumerable<object>> results)
    {
        base.SetViewState(results);

        // With no value in results, only the base state change happens and no item is notified.
        if (results.HasValue())
        {
            foreach (var reportBase in results.Value)
            {
                NotifyObjectChanged(reportBase);
            }
        }
    }

    private void RefreshView()
    {
        LoadView();
    }

    private void OnRefreshItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
        LoadView();
    }

    private void UpdateBarItemStates()
    {
        // All three bar items are disabled while ShowAll is true and enabled when it is false.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !summaryModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !summaryModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585569)].IsEnabled = !summaryModel.ShowAll;
    }

    private void InvokeBusinessModelHandler<BusinessModelListT, BusinessModelT>(ActionRule<BusinessModelListT> rule, BusinessModelListT target)
        where BusinessModelListT : BusinessModelCollection<BusinessModelT>
        where BusinessModelT : IBusinessModelMember
    {
        // Passes this, the rule and the target to the provider's engine, together with both
        // generic type arguments.
        ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "JCp0ROcYci",
            new object[] { this, rule, target },
            new[] { typeof(BusinessModelListT), typeof(BusinessModelT) }, null, null);
    }

    private void InvokeBusinessModelHandler2<T>(ActionRule<T> rule, T target) where T : class, IBusinessModelMember
    {
        // Does the same as the handler above, but with the single type argument T.
        ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "YM5A/OcYci",
            new object[] { this, rule, target },
            new[] { typeof(T) }, null, null);
    }

    private void ConfigureContext(TickerQuotesSettings settings)
    {
        settings.SetTickerQuotesType(filterState.GetTickerQuotesType());
    }

    /// <summary>
    /// Command that opens a DisplayTrade window owned by ownerWindow for the trade passed in.
    /// CanExecute is always true. A non-null parameter that is not a TradeBase throws
    /// InvalidCastException.
    /// </summary>
    private sealed class SummaryContext : ICommand
    {
        private readonly Window ownerWindow;

        public SummaryContext(Window ownerWindow)
        {
            this.ownerWindow = ownerWindow;
        }

        public void Execute(object parameter)
        {
            DialogHelper.ShowOwnedWindow(() => new Views.DisplayTrade((TradeBase)parameter), ownerWindow);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
