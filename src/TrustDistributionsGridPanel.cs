/*
 * Shows trust distributions in a grid panel with an explorer sidebar for editing a selected
 * distribution and filtering by date range. The constructor builds the columns, row menu and
 * sidebar controls, all bound to a panel model that holds ShowAll and the begin and end dates.
 * Rows come from CreateDataSource, which reads a working copy of that model taken in
 * OnAfterSaveOriginal rather than the live model. The apply-filter button and the reload-incomes
 * message both call LoadView to reload the grid.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TrustDistribution;
using Views;

public sealed class TrustDistributionsGridPanel : GridWindowBase<PortfolioManager.BusinessModel.TrustDistribution, InstanceHolder>
{
    /// <summary>
    /// Live model that the sidebar checkbox and date editors read and write.
    /// </summary>
    private readonly TrustDistributionsGridViewPanelModel TrustDistributionsPanelModel;

    /// <summary>
    /// Snapshot of the panel model taken in OnAfterSaveOriginal; CreateDataSource reads only this
    /// copy, so it must be assigned before the data source is built.
    /// </summary>
    private TrustDistributionFilter2 WorkingOriginalPanelModel { get; set; }

    
    #region Instance Properties/Variables
    
    /// <summary>
    /// The wrappers are kept on the panel so they live as long as it does, while subscribers hold
    /// them only weakly.
    /// </summary>
    private WeakEventHandler<MessageEventArgs> RefreshHandler { get; set; }

    private WeakEventHandler<ItemClickEventArgs> EditDistributionItemClickHandler { get; set; }

    private WeakEventHandler<ItemClickEventArgs> ApplyFilterItemClickHandler { get; set; }
    
    #endregion
    
    
    /// <summary>
    /// Setup order matters: the handlers must exist before the menu and sidebar are wired to them.
    /// The sidebar items must exist before their enabled state is set by key lookup.
    /// </summary>
    public TrustDistributionsGridPanel(Window ownerWindow, ViewContext2 sessionModel) : base(ownerWindow, sessionModel, StringResolver.GetString(-997577879))
    {
        TrustDistributionsPanelModel = new TrustDistributionsGridViewPanelModel();
        
        CreateEventHandlers();
        AddColumns();
        AddRowCellMenuItems();
        AddExplorerBars();
        AddGridViewPanelModelPropertyChangedLink();
        // Sets the initial enabled state of the date editors, because the ShowAll watch fires only
        // on later changes.
        UpdateExplorerExtendedRangeSelectButtonsEnabledState();
        ViewPanelState().ViewContent = GetGridModel().Grid;
        AttachRefreshOnMessage();
    }

    private void AddGridViewPanelModelPropertyChangedLink()
    {
        // Whenever ShowAll changes, the date editors are re-enabled or disabled to match.
        GetPropertyChangedLinks()
            .WatchShallow<TrustDistributionsGridViewPanelModel, bool>(TrustDistributionsPanelModel,
                expModelProp => expModelProp.ShowAll, UpdateExplorerExtendedRangeSelectButtonsEnabledState);
    }
    
    private void AttachRefreshOnMessage()
    {
        // A change of the incomes (the trust distribution repository publishes ReloadIncomes)
        // triggers a full reload of the grid through the weakly held handler.
        MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadIncomes, GetContext(), RefreshHandler, true);
    }
    
    private void CreateEventHandlers()
    {
        // One edit handler instance is shared by the row menu item and the sidebar button, so both
        // run the same edit path.
        RefreshHandler = new WeakEventHandler<MessageEventArgs>(Refresh_OnMessage);
        EditDistributionItemClickHandler = new WeakEventHandler<ItemClickEventArgs>(EditDistribution_OnItemClick);
        ApplyFilterItemClickHandler = new WeakEventHandler<ItemClickEventArgs>(ApplyFilter_OnItemClick);
    }

    private void AddRowCellMenuItems()
    {
        GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997577918), StringResolver.GetString(-997577949),
            StringResolver.GetString(-997577983), EditDistributionItemClickHandler);
    }

    private void AddExplorerBars()
    {
        // The first argument of each later AddButton, AddCheckBox and AddDateEdit call matches one
        // of these bar keys. This places the edit button in the first bar, the filter controls in
        // the second and the apply button in the third.
        ViewPanelState().AddBar(StringResolver.GetString(-997577771), StringResolver.GetString(-997515331), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997583826), StringResolver.GetString(-997583871), 0);
        ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

        ViewPanelState().AddButton(StringResolver.GetString(-997577771), StringResolver.GetString(-997577918),
            StringResolver.GetString(-997577949), StringResolver.GetString(-997515331),
            StringResolver.GetString(-997577983), EditDistributionItemClickHandler);

        ViewPanelState().AddCheckBox<TrustDistributionsGridViewPanelModel>(StringResolver.GetString(-997583826),
            StringResolver.GetString(-997584577), StringResolver.GetString(-997584594), TrustDistributionsPanelModel,
            x => x.ShowAll, StringResolver.GetString(-997583871));

        // The date editors use the same display format as the two date columns.
        ViewPanelState().AddDateEdit<TrustDistributionsGridViewPanelModel>(StringResolver.GetString(-997583826),
            StringResolver.GetString(-997585630), StringResolver.GetString(-997585642), StringResolver.GetString(-997583350),
            TrustDistributionsPanelModel, x => x.BeginDateTime, StringResolver.GetString(-997583871));

        ViewPanelState().AddDateEdit<TrustDistributionsGridViewPanelModel>(StringResolver.GetString(-997583826),
            StringResolver.GetString(-997585662), StringResolver.GetString(-997585420), StringResolver.GetString(-997583350),
            TrustDistributionsPanelModel, x => x.EndDateTime, StringResolver.GetString(-997583871));

        ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766), StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281), ApplyFilterItemClickHandler);
    }

    private void AddColumns()
    {
        GetGridModel()
            .AddMarketColumn(x => x.Market, StringResolver.GetString(-997518054), null);

        GetGridModel()
            .AddTickerColumn(x => x.StockTicker, StringResolver.GetString(-997515402), null);
        
        GetGridModel()
            .AddPlainColumn(x => x.ExIncomeDate, StringResolver.GetString(-997582094), StringResolver.GetString(-997583350), null);
        
        GetGridModel()
            .AddPlainColumn(x => x.IncomePaymentDate, StringResolver.GetString(-997582112), StringResolver.GetString(-997583350), null);

        GetGridModel()
            .AddPlainColumn(x => x.IncomeType, StringResolver.GetString(-997501212), null);
        
        GetGridModel()
            .AddPlainColumn(x => x.IsPayedOut, StringResolver.GetString(-997582123), null);
        
        GetGridModel()
            .AddPlainColumn(x => x.IsReinvested, StringResolver.GetString(-997582138), null);
        
        // Quantity uses a user-configurable format string from the general settings instead of a
        // fixed one.
        GetGridModel()
            .AddPlainColumn(x => x.Quantity, StringResolver.GetString(-997507172),
                AppSettingsStore.Instance.UserGeneralSettings.IncomeQuantityValueDisplayFormatString, null);
        
        GetGridModel()
            .AddMoneyColumn(x => x.RatePerUnit, StringResolver.GetString(-997582166), null);

        GetGridModel()
            .AddMoneyColumn(x => x.TotalGrossDistribution, StringResolver.GetString(-997577815), null);

        GetGridModel()
            .AddMoneyColumn(x => x.TaxAssessableIncome, StringResolver.GetString(-997577834), null);
        
        GetGridModel()
            .AddMoneyColumn(x => x.TaxDeferredIncome, StringResolver.GetString(-997578638), null);
        
        GetGridModel()
            .AddMoneyColumn(x => x.CGTConcession, StringResolver.GetString(-997578660), null);

        GetGridModel()
            .AddMoneyColumn(x => x.TotalTaxDeducted, StringResolver.GetString(-997578685), null);

        GetGridModel()
            .AddMoneyColumn(x => x.TotalNetDistribution, StringResolver.GetString(-997578710), null);

        GetGridModel()
            .AddMoneyColumn(x => x.WithholdingTax, StringResolver.GetString(-997578743), null);
        
        GetGridModel()
            .AddPercentColumn(x => x.AveragePercentReturnOnInvestment, StringResolver.GetString(-997581826), null);
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        // Retakes the snapshot each time the base saves its original state, so later filter edits
        // reach the data only through a new copy.
        WorkingOriginalPanelModel = TrustDistributionsPanelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<PortfolioManager.BusinessModel.TrustDistribution, InstanceHolder>> CreateDataSource()
    {
        // Built from the current host on every call, so each load starts with a fresh context and
        // date range.
        BusinessModelContext context = new BusinessModelContext(GetHost());

        // The date range is applied only when ShowAll is false, matching when the range editors
        // are enabled.
        if (!WorkingOriginalPanelModel.GetShowAll())
        {
            DateRange dataRange = new DateRange(WorkingOriginalPanelModel.GetBeginDateTime(), WorkingOriginalPanelModel.GetEndDateTime());
            // For example, with ShowAll false and dates spanning one financial year, only that
            // range is applied to the context before the list is built.
            context.DataRange.ApplyDates(true, dataRange);
        }

        // Amounts are built in the currency of the session user.
        PortfolioManager.BusinessModel.TrustDistributionsList businessModelList = new PortfolioManager.BusinessModel.TrustDistributionsList(context, context.Session.UserObject.CurrencyObject);
        
        // Attaching to the panel's dispatcher ties the list's updates to the UI thread's
        // dispatcher.
        businessModelList.Attach(GetDispatcher());

        return new TaggedList<PortfolioManager.BusinessModel.TrustDistribution, InstanceHolder>(businessModelList.BusinessModels, InstanceHolder.GetInstance());
    }
    
    private void UpdateExplorerExtendedRangeSelectButtonsEnabledState()
    {
        // These keys must match the names passed to AddDateEdit; with ShowAll true both editors
        // are disabled, and with it false both are enabled.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !TrustDistributionsPanelModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = 
            !TrustDistributionsPanelModel.ShowAll;
    }

    
    private void EditDistribution_OnItemClick(object sender, ItemClickEventArgs e)
    {
        // Nothing happens unless the selected row passes validation for this window.
        if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
        {
            // A separate data context keyed to the user loads the distribution for editing, apart
            // from the grid's business model context.
            LazyDataContext context = new LazyDataContext(GetHost().GetUserKey(), false, true);
            TrustDistributionObject distributionObject;
                
            // If no object is found for the selected row's ID, the click does nothing.
            if (context.TryGetObject<TrustDistributionObject>(GetGridModel().SelectedItem.TrustDistributionObject.TypeSafeTrustDistributionObjectID, out distributionObject))
            {
                // The object is added to the incomes list before its child collection is requested
                // from the same factory.
                context.GetTrustDistributionListFactory().GetIncomes().AddToList(distributionObject);

                IObjectCollection<TrustDistributionObject, TrustDistributionObject> distributionEditSession =
                    context.GetTrustDistributionListFactory().GetChildIncomeCollection(distributionObject);

                // The editor opens as a dialog owned by this panel's window and receives the
                // collection as its edit session.
                DialogHelper.ShowOwnedDialog(() => new DistributionEditorWindow(GetHost(), distributionEditSession), GetWindow());
            }
        }
    }
    
    private void ApplyFilter_OnItemClick(object sender, ItemClickEventArgs e)
    {
        // Reloads the grid, which rebuilds the data from the working copy of the filter.
        LoadView();
    }
    
    // Event Handlers

    private void Refresh_OnMessage(object sender, MessageEventArgs e)
    {
        // Runs for each ReloadIncomes message on this context and does the same full reload as the
        // apply-filter button.
        LoadView();
    }
}
