using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Account;

/// <summary>
/// Grid window listing one account's cash transactions, optionally limited to a date range taken
/// from a snapshot of the bar settings.
/// </summary>
public sealed class AccountTransactionsPanel
    : GridWindowBase<IAccountTransaction, InstanceHolder>
{
    private readonly ModelKey<PortfolioManager.DatabaseModel.AccountObject>
                     account;

    private readonly AccountGridViewPanelModel
        accountGridViewPanelModel;

    private AccountGridFilter workingCopy;
    private WeakEventHandler<ItemClickEventArgs> showRangeBarButtonItem_ItemClickEventHandler;

    public AccountTransactionsPanel
        (Window             parentWindow,
         ViewContext2       service,
         ModelKey<PortfolioManager.DatabaseModel.AccountObject>
                            account)
    : base
        (parentWindow,
         service,
         StringResolver.GetString(-997584757))
    {
        this.account = account;
        this.accountGridViewPanelModel
                         = new AccountGridViewPanelModel();

        // Handlers must exist before InitializeBar, which hands the range button its click
        // handler; a null here would leave the button without an action.
        InitializeEventHandlers();
        InitializeColumns();
        // Bars are created before the items placed on them, and all bar items before
        // UpdateDateEditsEnabled looks them up by name.
        InitializeBar();
        InitializeLinks();
        // Sets the initial enabled state once; after this the ShowAll link keeps it in step.
        UpdateDateEditsEnabled();

        ViewPanelState().ViewContent
            = GetGridModel().Grid;
    }

    private void InitializeEventHandlers() {
        // Clicking the range button reloads the view, which reaches CreateDataSource with the
        // current filter.
        showRangeBarButtonItem_ItemClickEventHandler
            = new WeakEventHandler<ItemClickEventArgs>
                  ((sender, args) =>
                   LoadView());
    }

    private void InitializeLinks() {
        // Watches only ShowAll, so the date fields are enabled or disabled whenever that box is
        // toggled.
        GetPropertyChangedLinks()
            .WatchShallow(accountGridViewPanelModel,
                          model => model.ShowAll,
                          UpdateDateEditsEnabled);
    }

    private void InitializeBar() {
        ViewPanelState().AddBar(StringResolver.GetString(-997584533),
                                StringResolver.GetString(-997584556),
                                0);

        ViewPanelState().AddBar(StringResolver.GetString(-997585749),
                                StringResolver.GetString(-997585766),
                                0);

        ViewPanelState().AddCheckBox(StringResolver.GetString(-997584533),
                                     StringResolver.GetString(-997584577),
                                     StringResolver.GetString(-997584594),
                                     accountGridViewPanelModel,
                                     model => model.ShowAll,
                                     StringResolver.GetString(-997584556));

        ViewPanelState().AddDateEdit(StringResolver.GetString(-997584533),
                                     StringResolver.GetString(-997585630),
                                     StringResolver.GetString(-997585642),
                                     StringResolver.GetString(-997470788),
                                     accountGridViewPanelModel,
                                     model => model.BeginDateTime,
                                     StringResolver.GetString(-997584556));

        ViewPanelState().AddDateEdit(StringResolver.GetString(-997584533),
                                     StringResolver.GetString(-997585662),
                                     StringResolver.GetString(-997585420),
                                     StringResolver.GetString(-997470788),
                                     accountGridViewPanelModel,
                                     model => model.EndDateTime,
                                     StringResolver.GetString(-997584556));

        ViewPanelState().AddButton(StringResolver.GetString(-997585749),
                                   StringResolver.GetString(-997585536),
                                   StringResolver.GetString(-997585766),
                                   StringResolver.GetString(-997585766),
                                   StringResolver.GetString(-997584281),
                                   showRangeBarButtonItem_ItemClickEventHandler);
    }

    private void InitializeColumns() {
        GetGridModel().AddPlainColumn(transaction => transaction.TransactionDate,
                                      StringResolver.GetString(-997470711),
                                      null);

        GetGridModel().AddMoneyColumn(transaction => transaction.Amount,
                                      StringResolver.GetString(-997584610),
                                      null);

        GetGridModel().AddMoneyColumn(transaction => transaction.AmountInAccountCurrency,
                                      StringResolver.GetString(-997584636),
                                      null);

        GetGridModel().AddDetailColumn(transaction => transaction.Description,
                                       StringResolver.GetString(-997507515),
                                       null);
    }

    /// <summary>
    /// Takes a fresh copy of the filter after each save, so CreateDataSource reads the values as
    /// they stood then, not edits made since.
    /// </summary>
    protected override void
        OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();

        this.workingCopy
            = this.accountGridViewPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue
        <TaggedList<IAccountTransaction, InstanceHolder>>
        CreateDataSource
            ()
    {
        BusinessModelContext context
            = new BusinessModelContext(GetHost());

        // With ShowAll set, no date range is applied and every transaction is loaded. workingCopy
        // must already have been set by OnAfterSaveOriginal.
        if (!this.workingCopy.GetShowAll()) {
            DateRange dateRange
                = new DateRange(this.workingCopy.GetBeginDateTime(),
                                this.workingCopy.GetEndDateTime());
            context.DataRange.ApplyDates(true, dateRange);
        }

        Account dbAccount;

        bool isDbAccountSuccessfullyRetrieved
            = context.BusinessModelCache
                     .TryGetAccount(context,
                                   this.account,
                                   out dbAccount);

        // An account that cannot be resolved from the cache is logged and yields an empty result
        // instead of an exception.
        if (!(isDbAccountSuccessfullyRetrieved)) {
            this.LogMessage(MessageType.Error,
                            StringResolver.GetString(-997584409));
            return ResultFactory.Empty();
        }

        // Stamps are reset before attaching so the list is read again under the date range just
        // applied.
        dbAccount.initialize();

        // Attaches to the panel's dispatcher before the list is handed to the grid.
        dbAccount.Attach(GetDispatcher());

        return new TaggedList
                   <IAccountTransaction, InstanceHolder>(dbAccount.AccountTransactions.BusinessModels,
                                                         InstanceHolder.GetInstance());
    }

    /// <summary>
    /// Date fields are usable only when ShowAll is off, since they have no effect otherwise.
    /// </summary>
    private void UpdateDateEditsEnabled() {
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)]
            .IsEnabled = !(this.accountGridViewPanelModel.ShowAll);

        ViewPanelState().BarItems[StringResolver.GetString(-997585662)]
            .IsEnabled = !(this.accountGridViewPanelModel.ShowAll);
    }
}
