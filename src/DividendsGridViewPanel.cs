/*
 * Shows dividend income records in a grid with columns for dates, income type, payout flags,
 * quantity, rates, tax, franking amounts and return on investment. The constructor builds the
 * columns, a row menu and toolbar items (an edit button, a show-all check box, two date editors
 * and a refresh button), binds them to a DividendsGridViewPanelModel and subscribes to reload
 * messages. CreateDataSource reads the filter from a working copy that OnAfterSaveOriginal
 * snapshots from the model, not from the live model. Refresh clicks and reload messages both call
 * LoadView.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend;
using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using DevExpress.Xpf.Bars;
using FluentValidation;
using Views;

public sealed class DividendsGridViewPanel : GridWindowBase<Dividend, InstanceHolder>
{
    /// <summary>
    /// Holds ShowAll, BeginDateTime and EndDateTime, which the check box and date editors are bound
    /// to.
    /// </summary>
    private readonly DividendsGridViewPanelModel _gridViewPanelModel;
    /// <summary>
    /// Snapshot returned by MakeWorkingCopy. It is assigned only in OnAfterSaveOriginal, and
    /// CreateDataSource reads the show-all flag and dates from it.
    /// </summary>
    private DividendGridFilter _workingCopy;
    private WeakEventHandler<MessageEventArgs> _changedEventListener;
    /// <summary>
    /// The row menu item and the toolbar edit button get this same instance, so both run
    /// OnEditDividendClick.
    /// </summary>
    private WeakEventHandler<ItemClickEventArgs> _editDividendHandler;
    private WeakEventHandler<ItemClickEventArgs> _refreshClickWeakEventListener;

    /// <summary>
    /// Order matters here. The handler fields must exist before the menu, bar and bus setup pass
    /// them on. The bar items must be added before UpdateShowAllScopeButton looks the date editors
    /// up by key.
    /// </summary>
    public DividendsGridViewPanel(Window owner, ViewContext2 parent) : base(owner, parent, StringResolver.GetString(-997582212))
    {
        this._gridViewPanelModel = new DividendsGridViewPanelModel();
        this.CreateEventListeners();
        this.SetupGridBinding();
        this.SetupRowCellMenu();
        this.SetupBarItems();
        this.SetupPropertyLinks();
        this.UpdateShowAllScopeButton();
        this.ViewPanelState().ViewContent = this.GetGridModel().Grid;
        this.SetupControllerEvents();
    }

    private void SetupPropertyLinks()
    {
        // Reruns UpdateShowAllScopeButton whenever the model's ShowAll changes, so the date
        // editors follow the check box.
        this.GetPropertyChangedLinks().WatchShallow<DividendsGridViewPanelModel, bool>(this._gridViewPanelModel, vm => vm.ShowAll, UpdateShowAllScopeButton);
    }

    private void SetupControllerEvents()
    {
        // Any ReloadIncomes message in this context reloads the whole grid, including ones
        // raised by the edit dialog opened below.
        MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadIncomes, this.GetContext(), this._changedEventListener, true);
    }

    private void CreateEventListeners()
    {
        // Each wrapper targets an instance method of this panel.
        this._changedEventListener = new WeakEventHandler<MessageEventArgs>(this.EventEditItemGridRefreshHandle);
        this._refreshClickWeakEventListener = new WeakEventHandler<ItemClickEventArgs>(this._RefreshClickHandle);
        this._editDividendHandler = new WeakEventHandler<ItemClickEventArgs>(this.OnEditDividendClick);
    }

    private void SetupRowCellMenu()
    {
        // Uses the same three strings as the toolbar edit button, so the menu entry and the button
        // look alike.
        this.GetGridModel().AddRowCellMenuItem(
            StringResolver.GetString(-997582242),
            StringResolver.GetString(-997582268),
            StringResolver.GetString(-997582296),
            this._editDividendHandler);
    }

    private void SetupBarItems()
    {
        // Registers three bars, each with 0 as its last argument. The items added below attach to
        // a bar by repeating its first key string.
        this.ViewPanelState().AddBar(StringResolver.GetString(-997582335), StringResolver.GetString(-997518316), 0);
        this.ViewPanelState().AddBar(StringResolver.GetString(-997583300), StringResolver.GetString(-997583324), 0);
        this.ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);
        this.ViewPanelState().AddButton(
            StringResolver.GetString(-997582335),
            StringResolver.GetString(-997582242),
            StringResolver.GetString(-997582268),
            StringResolver.GetString(-997518316),
            StringResolver.GetString(-997582296),
            this._editDividendHandler);
        // Unchecking ShowAll turns on the date range, though only after the working copy is
        // refreshed.
        this.ViewPanelState().AddCheckBox<DividendsGridViewPanelModel>(
            StringResolver.GetString(-997583300),
            StringResolver.GetString(-997584577),
            StringResolver.GetString(-997584594),
            this._gridViewPanelModel,
            vm => vm.ShowAll,
            StringResolver.GetString(-997583324));
        // Uses the same format resource as the ex-date and payment-date columns. Its key is one of
        // the two that UpdateShowAllScopeButton toggles.
        this.ViewPanelState().AddDateEdit<DividendsGridViewPanelModel>(
            StringResolver.GetString(-997583300),
            StringResolver.GetString(-997585630),
            StringResolver.GetString(-997585642),
            StringResolver.GetString(-997583350),
            this._gridViewPanelModel,
            vm => vm.BeginDateTime,
            StringResolver.GetString(-997583324));
        // End of the range. Its key is the second one toggled with ShowAll.
        this.ViewPanelState().AddDateEdit<DividendsGridViewPanelModel>(
            StringResolver.GetString(-997583300),
            StringResolver.GetString(-997585662),
            StringResolver.GetString(-997585420),
            StringResolver.GetString(-997583350),
            this._gridViewPanelModel,
            vm => vm.EndDateTime,
            StringResolver.GetString(-997583324));
        // Manual reload through the refresh handler.
        this.ViewPanelState().AddButton(
            StringResolver.GetString(-997585749),
            StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766),
            StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281),
            this._refreshClickWeakEventListener);
    }

    private void SetupGridBinding()
    {
        // Each column is bound through an expression on Dividend. The two date columns share the
        // date format resource used by the date editors.
        this.GetGridModel().AddMarketColumn(d => d.Market, StringResolver.GetString(-997518054), null);
        this.GetGridModel().AddTickerColumn(d => d.StockTicker, StringResolver.GetString(-997515402), null);
        this.GetGridModel().AddPlainColumn(d => d.ExIncomeDate, StringResolver.GetString(-997582094), StringResolver.GetString(-997583350), null);
        this.GetGridModel().AddPlainColumn(d => d.IncomePaymentDate, StringResolver.GetString(-997582112), StringResolver.GetString(-997583350), null);
        this.GetGridModel().AddPlainColumn(d => d.IncomeType, StringResolver.GetString(-997501212), null);
        this.GetGridModel().AddPlainColumn(d => d.IsPayedOut, StringResolver.GetString(-997582123), null);
        this.GetGridModel().AddPlainColumn(d => d.IsReinvested, StringResolver.GetString(-997582138), null);
        // The quantity format comes from the user's general settings, read at the time the panel
        // is built.
        this.GetGridModel().AddPlainColumn(
            d => d.Quantity,
            StringResolver.GetString(-997507172),
            AppSettingsStore.Instance.UserGeneralSettings.IncomeQuantityValueDisplayFormatString,
            null);
        this.GetGridModel().AddMoneyColumn(d => d.RatePerUnit, StringResolver.GetString(-997582166), null);
        this.GetGridModel().AddPercentColumn(d => d.CompanyTaxPercentRate, StringResolver.GetString(-997582178), null);
        this.GetGridModel().AddPercentColumn(d => d.FrankedPercent, StringResolver.GetString(-997581953), null);
        this.GetGridModel().AddMoneyColumn(d => d.WithHoldingTax, StringResolver.GetString(-997581979), null);
        this.GetGridModel().AddMoneyColumn(d => d.ImputationCreditAmount, StringResolver.GetString(-997582005), null);
        this.GetGridModel().AddMoneyColumn(d => d.UnfrankedAmount, StringResolver.GetString(-997582029), null);
        this.GetGridModel().AddMoneyColumn(d => d.FrankedAmount, StringResolver.GetString(-997582056), null);
        this.GetGridModel().AddMoneyColumn(d => d.NetIncomeAmount, StringResolver.GetString(-997582065), null);
        this.GetGridModel().AddPercentColumn(d => d.AveragePercentReturnOnInvestment, StringResolver.GetString(-997581826), null);
    }

    private void OnEditDividendClick(object sender, ItemClickEventArgs arg2)
    {
        // Nothing happens if the selected row fails validation against the owner window.
        if (ValidationHelpers.ValidateObject(this.GetWindow(), this.GetGridModel().SelectedItem))
        {
            // Each click opens a new data context for the current user's key.
            var dataContext = new LazyDataContext(this.GetHost().GetUserKey(), false, true);
            DividendObject incomeObject;
            // The dividend is looked up again by its ID. If that lookup fails, no dialog opens.
            if (dataContext.TryGetObject<DividendObject>(this.GetGridModel().SelectedItem.DividendObject.TypeSafeDividendObjectID, out incomeObject))
            {
                // The dividend is taken into the incomes before the lookup is built, as for the
                // trust distributions grid, so the editor's changes are tracked.
                dataContext.GetDividendQueryFactory().GetIncomes().AddToList(incomeObject);
                var dividendPair = dataContext.GetDividendQueryFactory().GetChildIncomeCollection(incomeObject);
                // The dialog is owned by this window, and the factory lambda leaves its
                // construction to the helper.
                DialogHelper.ShowOwnedDialog(() => new EditDividendWindow(this.GetHost(), dividendPair), this.GetWindow());
            }
        }
    }

    private void _RefreshClickHandle(Object sender, ItemClickEventArgs args)
    {
        // Rebuilds the grid from the current working copy.
        this.LoadView();
    }

    private void EventEditItemGridRefreshHandle(Object sender, MessageEventArgs args)
    {
        // Runs for each ReloadIncomes message on this panel's context.
        this.LoadView();
    }

    protected override void OnAfterSaveOriginal()
    {
        // The base step runs first, then the filter is snapshotted. Edits made to the model after
        // this call are ignored by loads until the next save.
        base.OnAfterSaveOriginal();
        this._workingCopy = this._gridViewPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<Dividend, InstanceHolder>> CreateDataSource()
    {
        // Each load starts from a new business context, so no date range carries over from an
        // earlier load.
        var session = new BusinessModelContext(this.GetHost());
        // The date range is applied only when the working copy's show-all flag is clear, matching
        // the toolbar, which disables the two date editors while ShowAll is true.
        if (!_workingCopy.GetShowAll())
        {
            // For example, a working copy with ShowAll clear and dates from 1 July to 30 June
            // limits the session to that span. With ShowAll set, no range is applied.
            var range = new DateRange(_workingCopy.GetBeginDate(), _workingCopy.GetEndDate());
            session.DataRange.ApplyDates(true, range);
        }
        // Amounts are built in the currency of the session's user object. The list is then
        // attached to this panel's dispatcher.
        var models = new DividendsList(session, session.Session.UserObject.CurrencyObject);
        models.Attach(this.GetDispatcher());
        // Pairs the business models with the shared InstanceHolder instance.
        return new TaggedList<Dividend, InstanceHolder>(models.BusinessModels, InstanceHolder.GetInstance());
    }

    private void UpdateShowAllScopeButton()
    {
        // The editors are enabled exactly when ShowAll is false, for example ShowAll true gives
        // IsEnabled false for both.
        this.ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !_gridViewPanelModel.ShowAll;
        this.ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !_gridViewPanelModel.ShowAll;
    }
}
