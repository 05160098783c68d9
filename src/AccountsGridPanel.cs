/*
 * Shows accounts of one status in a grid, with a toolbar holding a show-all check box, two date
 * edits and a refresh button. The toolbar controls are bound to gridViewPanelModel, and
 * OnAfterSaveOriginal copies that model into state. CreateDataSource reads only that copy, so
 * toolbar edits shape the loaded data only after the next save. The constructor's call order
 * matters because later steps look up bar items and handlers created by earlier ones.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Account;

public sealed class AccountsGridPanel : GridWindowBase<Account, InstanceHolder>
{
    /// <summary>
    /// Passed to FilterByStatus on every data-source build and fixed for the panel's lifetime.
    /// </summary>
    private readonly AccountStatusType accountStatusType;
    /// <summary>
    /// Live model bound to the toolbar controls, so edits land here first.
    /// </summary>
    private readonly AccountsGridViewPanelModel gridViewPanelModel;
    /// <summary>
    /// Copy of the toolbar model taken in OnAfterSaveOriginal; CreateDataSource filters by this
    /// copy, not by the live model.
    /// </summary>
    private AccountsGridState state;
    private WeakEventHandler<ItemClickEventArgs> refreshHandler;

    public AccountsGridPanel(Window owner, ViewContext2 context, AccountStatusType accountStatusType)
        : base(owner, context, StringResolver.GetString(-997584450))
    {
        this.accountStatusType = accountStatusType;

        gridViewPanelModel = new AccountsGridViewPanelModel();
        // Must run before CreateBarItems, which hands refreshHandler to the refresh button.
        CreateRefreshHandler();
        ConfigureSummaries();
        CreateBarItems();
        // Bar items have to exist first, because UpdateDateEditsEnabled looks the date edits up by
        // key.
        AttachFilteringEventHandlers();
        // Sets the initial enabled state from the current ShowAll, since the watcher only reacts
        // to later changes.
        UpdateDateEditsEnabled();

        ViewPanelState().ViewContent = GetGridModel().Grid;
    }

    private void CreateRefreshHandler()
    {
        refreshHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) => LoadView());
    }

    private void AttachFilteringEventHandlers()
    {
        // Each change of ShowAll re-evaluates whether the date edits can be used.
        GetPropertyChangedLinks().WatchShallow(gridViewPanelModel, model => model.ShowAll, UpdateDateEditsEnabled);
    }

    public void CreateBarItems()
    {
        var bars = ViewPanelState();

        // Each item added below names its bar by one of these same resolved strings, so the keys
        // must match.
        bars.AddBar(StringResolver.GetString(-997584533), StringResolver.GetString(-997584556), 0);
        bars.AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

        bars.AddCheckBox(StringResolver.GetString(-997584533), StringResolver.GetString(-997584577), StringResolver.GetString(-997584594),
            gridViewPanelModel, model => model.ShowAll, StringResolver.GetString(-997584556));
        // The second string is the item's key, and UpdateDateEditsEnabled uses that same key to
        // find the begin date edit.
        bars.AddDateEdit(StringResolver.GetString(-997584533), StringResolver.GetString(-997585630), StringResolver.GetString(-997585642), StringResolver.GetString(-997470788),
            gridViewPanelModel, model => model.BeginDateTime, StringResolver.GetString(-997584556));
        bars.AddDateEdit(StringResolver.GetString(-997584533), StringResolver.GetString(-997585662), StringResolver.GetString(-997585420), StringResolver.GetString(-997470788),
            gridViewPanelModel, model => model.EndDateTime, StringResolver.GetString(-997584556));

        bars.AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536), StringResolver.GetString(-997585766), StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281), refreshHandler);
    }

    public void ConfigureSummaries()
    {
        // The null callbacks mean no per-column change or colour handler is attached.
        GetGridModel().AddPlainColumn(account => account.Name, "Name", (Action<ChangeArgs>)null);
        GetGridModel().AddPlainColumn(account => account.AccountTransactions.TransactionsCount, "Transactions", (Action<ChangeArgs>)null);
        GetGridModel().AddMoneyColumn(account => account.AccountTransactions.Balance, "Balance", (Action<ColorSettings>)null);
        GetGridModel().AddMoneyColumn(account => account.AccountTransactions.TotalCredits, "Credits", (Action<ColorSettings>)null);
        GetGridModel().AddMoneyColumn(account => account.AccountTransactions.TotalDebits, "Debits", (Action<ColorSettings>)null);
    }

    protected override void OnAfterSaveOriginal()
    {
        // The snapshot is taken after the base save completes.
        base.OnAfterSaveOriginal();
        state = gridViewPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<Account, InstanceHolder>> CreateDataSource()
    {
        // A fresh context is built on every call.
        var context = new BusinessModelContext(GetHost());

        // With ShowAll on, no date range is applied; otherwise the range runs from the snapshot's
        // begin date to its end date.
        if (!state.GetShowAll())
        {
            var range = new DateRange(state.GetBeginDateTime(), state.GetEndDateTime());
            context.DataRange.ApplyDates(true, range);
        }

        var filter = new AccountFilter(context);
        // The filter narrows by status, then applies its filters, then attaches to the dispatcher
        // before its models are handed out.
        filter.FilterByStatus(accountStatusType);
        filter.ApplyFilters();
        filter.Attach(GetDispatcher());

        return new TaggedList<Account, InstanceHolder>(filter.BusinessModels, InstanceHolder.GetInstance());
    }

    private void UpdateDateEditsEnabled()
    {
        // Both edits take the inverse of ShowAll, so checking show-all disables both date edits.
        var datesEnabled = !gridViewPanelModel.ShowAll;

        var beginDateTimeBarItem = ViewPanelState().BarItems[StringResolver.GetString(-997585630)];
        beginDateTimeBarItem.IsEnabled = datesEnabled;

        var endDateTimeBarItem = ViewPanelState().BarItems[StringResolver.GetString(-997585662)];
        endDateTimeBarItem.IsEnabled = !gridViewPanelModel.ShowAll;
    }
}
