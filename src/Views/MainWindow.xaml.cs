/*
 * Main shell window for a signed-in user. The constructor registers the user key, stops the
 * message bus timers and builds the shared state (ViewContext2, a LazyDataContext session and
 * helpers) before the XAML loads. Window_Loaded creates the DocumentManager that every left-panel
 * handler uses to open tabbed documents, queues the data-feed start-up on the background task
 * queue, and may schedule a suggestions window. Menu handlers mostly open owned modal dialogs.
 * Shutdown runs off the UI thread and is guarded by a one-shot flag, so closing the window and
 * reconnecting as another user run its body only once between them.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PortfolioManager.DataFeed.Core.Engine;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Main;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Views
{
    [ViewName("Main")]
    public sealed partial class MainWindow2 : ErrorHandlingWindowBase
    {
        /// <summary>
        /// Not readonly because it is assigned in Window_Loaded, not in the constructor; it stays
        /// null until the window has loaded, so any handler that calls OpenDocument needs the load
        /// to have happened first.
        /// </summary>
        private DocumentManager m_layoutHelper;
        private readonly AlertScheduler m_alertScheduler;
        /// <summary>
        /// One-shot guard for ShutDownSession: the first TrySet wins and every later call returns
        /// at once, whichever path (close or reconnect) arrives first.
        /// </summary>
        private readonly OneShotFlag m_shutdownFlag;
        /// <summary>
        /// Exposed through LineChartViewPanels; its Validators collection is what
        /// OnCustomChartsItemClick passes to CustomChartsWindow.
        /// </summary>
        private readonly ValidatorRegistry m_lineChartViewPanels;
        /// <summary>
        /// Built from Session, so it must be created after m_session; exposed through
        /// CustomGridViewPanels for binding.
        /// </summary>
        private readonly CustomGridViewModel2 m_CustomGridViewPanels;
        private readonly PendingItemStats m_pendingItemStats;
        /// <summary>
        /// Main data context for the window's lifetime; the suggestion actions open their own
        /// short-lived contexts instead of using this one.
        /// </summary>
        private readonly LazyDataContext m_session;
        /// <summary>
        /// Shared application state passed to nearly every dialog and panel the window opens; it
        /// also owns the data feed engine and the background task queue.
        /// </summary>
        private readonly ViewContext2 m_portfolioManagerState;

        public MainWindow2(ModelKey<UserObject> userKey, LicenseInfo licenseInfo)
        {
            // The user key is registered with the data layer before any data context is built for
            // that user below.
            DataLayerFactory.RegisterUserFunction(userKey);
            // The message bus timers are stopped here; ShutDownSession later shuts the bus down
            // and clears its subscribers.
            MessageBus.GetInstance().StopTimers();

            // Built first because later fields (the alert scheduler, and Session via the user key)
            // depend on the same user and dispatcher.
            m_portfolioManagerState = new ViewContext2(Dispatcher, userKey, licenseInfo);
            m_session = new LazyDataContext(userKey, true, false);
            // Reads Session.UserObject, so this must follow the creation of m_session on the line
            // above; the culture is set before InitializeComponent, so the XAML is built with the
            // user's currency culture already in place.
            CultureHelper.SetDefaultCulture(Session.UserObject.CurrencyObject.CultureName);

            m_pendingItemStats = new PendingItemStats(Session);

            m_lineChartViewPanels = new ValidatorRegistry();
            m_CustomGridViewPanels = new CustomGridViewModel2(Session);
            m_alertScheduler = new AlertScheduler(PortfolioManagerState);
            m_shutdownFlag = new OneShotFlag(false);

            // Runs last, so any XAML binding to the properties below finds every field already
            // assigned.
            InitializeComponent();
        }

        /// <summary>
        /// Read-only views over fields set in the constructor, for the XAML to bind to.
        /// </summary>
        public ValidatorRegistry LineChartViewPanels => m_lineChartViewPanels;
        public CustomGridViewModel2 CustomGridViewPanels => m_CustomGridViewPanels;

        /// <summary>
        /// Each of these list properties fetches its collection from Session or
        /// PortfolioManagerState every time it is read; nothing is cached in this class, so the
        /// binding sees whatever list the repository holds at that moment.
        /// </summary>
        public SortableBindingList<TradeGroupUnionObject> ActiveTradeGroupUnionObjects =>
            Session.GetTradeGroupUnionCatalog().ActiveTradeGroupUnionObjects;

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects =>
            Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public SortableBindingList<TradeGroupUnionObject> InactiveTradeGroupUnionObjects =>
            Session.GetTradeGroupUnionCatalog().InactiveTradeGroupUnionObjects;

        public SortableBindingList<TradeGroupObject> InactiveTradeGroupObjects =>
            Session.GetTradeGroupRepository().InactiveTradeGroupObjects;

        public SortableBindingList<AccountObject> ActiveAccountObjects =>
            Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<AccountObject> InactiveAccountObjects =>
            Session.GetAccountListModel().InactiveAccountObjects;

        public SortableBindingList<WatchListObject> WatchListObjects =>
            Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection;

        /// <summary>
        /// Comes from the data feed engine on PortfolioManagerState, not from Session, and is a
        /// DispatchedList rather than a SortableBindingList.
        /// </summary>
        public DispatchedList<DataFeedGroupInfo> DataFeedGroupInfos =>
            PortfolioManagerState.GetDataFeedEngine().DataFeedGroupInfos;

        public SortableBindingList<CloseTradeBaseObject> PendingCloseTradeBaseObjects =>
            Session.GetCloseTradesRepository().GetPendingCloseTrades();

        public SortableBindingList<OpenTradeBaseObject> PendingOpenTradeBaseObjects =>
            Session.GetOpenTradeQueryBuilder().GetPendingOpenTradeBaseObjects();

        public SortableBindingList<AlertObject>         ActiveAlertObjects =>
            Session.GetAlertSource().ActiveAlertObjects;

        public SortableBindingList<AlertResultObject> AlertResultObjects =>
            Session.GetAlertResultsModel().GetAlertResults().DatabaseModelObjectCollection;

        /// <summary>
        /// Live list of work items on the background task queue, for example the data-feed start-up
        /// queued in Window_Loaded.
        /// </summary>
        public DispatchedList<DispatchedWorkItem> Tasks =>
            PortfolioManagerState.BackgroundTaskQueue.BackgroundTasksObservableCollection;

        public DispatchedList<StatusMessage> DataFeedEngineMessages =>
            PortfolioManagerState.GetDataFeedEngine().DataFeedEngineMessages;

        public SortableBindingList<StatusMessageObject> StatusMessageObjects =>
            Session.GetStatusMessageService().StatusMessageObjects;


        public PendingItemStats PendingItemStats => m_pendingItemStats;

        public LazyDataContext Session => m_session;

        public ViewContext2 PortfolioManagerState => m_portfolioManagerState;

        /// <summary>
        /// Load-time set-up: closes the splash screen, creates the document manager, starts the
        /// data feeds and may show suggestions.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The splash screen is closed only if it is still showing, so loading the window
            // without one is fine.
            if (DXSplashScreen.IsActive)
                DXSplashScreen.Close();

            // Wraps the dock layout manager and document group declared in the XAML; every
            // OpenDocument call below goes through this instance, which is why it cannot be
            // created before the named elements exist.
            this.m_layoutHelper = new DocumentManager(this.dockLayoutManager, this.documentGroup);
            
            #region Global Update Background Task
            // init data feed
            PortfolioManagerState.BackgroundTaskQueue.AddTask(StringResolver.GetString(-997620040), new Action(PortfolioManagerState.GetDataFeedEngine().InitializeDataFeeds));
            #endregion


            // Queued at Background priority rather than called directly, so the suggestions window
            // appears after the dispatcher has finished the higher-priority loading and rendering
            // work for the main window.
            if (AppSettingsStore.Instance.UserGeneralSettings.ShowSuggestionsOnStartup)
                Dispatcher.BeginInvoke((Action) ShowSuggestions, DispatcherPriority.Background);
        }

        /// <summary>
        /// async void event handler: the shutdown runs on a thread-pool thread so the UI thread is
        /// not blocked while feeds stop and changes are saved; an exception thrown there is
        /// rethrown on the handler's context.
        /// </summary>
        private async void OnClosed(object sender, EventArgs e)
        {
            // Shares the ShutDownSession body with the reconnect path in OnConnectItemClick;
            // m_shutdownFlag makes sure only one of them does the work.
            await Task.Run(() => ShutDownSession());
        }

        /// <summary>
        /// Stops the session in a fixed order: data feeds first, then the message bus, then the
        /// background queue, and last the save, so nothing is still producing updates when
        /// CommitChanges runs.
        /// </summary>
        private void ShutDownSession()
        {
            // TrySet returns false once the flag has already been set, so a second call (for
            // example from OnClosed after a reconnect has already shut down) does nothing.
            if (m_shutdownFlag.TrySet() == false)
                return;

            // Start and end of shutdown are logged with the same second and third arguments,
            // bracketing the steps in between.
            GetLogger().LogInfo(StringResolver.GetString(-997620069), StringResolver.GetString(-997619859), StringResolver.GetString(-997619963), 214);

            // stop data feed
            PortfolioManagerState.GetDataFeedEngine().StopAllDataFeed();

            // The bus is shut down before its subscribers are cleared, so no message reaches a
            // subscriber halfway through removal.
            MessageBus.GetInstance().ShutDown();
            // Clearing subscribers drops the handlers registered during this session, so none stay
            // attached once the window is gone.
            MessageBus.GetInstance().ClearSubscribers();

            // shutdown update background task
            PortfolioManagerState.BackgroundTaskQueue.Dispose();

            // save backup database
            Session.GetSessionProvider().CommitChanges();

            // Logged only after CommitChanges returns; if the save throws, this end entry is not
            // written.
            GetLogger().LogInfo(StringResolver.GetString(-997619732), StringResolver.GetString(-997619859), StringResolver.GetString(-997619963), 232);
        }


        /// <summary>
        /// Collects ConfirmationMessage entries for missing set-up (no brokerage formulas, no
        /// active accounts, no default account) and shows them together in one SuggestionsWindow;
        /// each entry carries two resolved strings and an action that receives the owner window w.
        /// </summary>
        private void ShowSuggestions()
        {
            var suggestionCollection = new List<ConfirmationMessage>();
            

            // Checks the main Session's formula list; an empty list means no brokerage formula
            // exists yet, so the first suggestion is added.
            if (Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection.Count == 0)
            {
                suggestionCollection.Add(new ConfirmationMessage(
                    StringResolver.GetString(-997619791),
                    StringResolver.GetString(-997619835),
                    ( w ) =>
                    {
                        // A separate LazyDataContext is opened with different flags from the main
                        // one; the dialog edits that context's object set and its changes are
                        // committed right after the dialog closes, apart from the main Session.
                        var session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, true);
                        var brokerageFormula = session.GetBrokerageFormulaQueries().GetFormulaObjectSet();
                        DialogHelper.ShowOwnedDialog(() => new BrokerageFormulaWindow(PortfolioManagerState, brokerageFormula), w);
                        // Runs after ShowOwnedDialog returns, so the commit covers whatever the
                        // modal dialog changed.
                        session.GetSessionProvider().CommitChanges();
                    }
                ));
            }

            #region 推荐搭配账户

            // Only active accounts are counted; a user with inactive accounts alone still gets the
            // new-account suggestion.
            if (Session.GetAccountListModel().ActiveAccountObjects.Count == 0)
            {
                suggestionCollection.Add(new ConfirmationMessage(
                    StringResolver.GetString(-997620577),
                    StringResolver.GetString(-997620375),
                    (w) =>
                    {
                        // Same pattern as the formula suggestion: a fresh context, a modal
                        // NewAccount dialog over its account set, then a commit.
                        var session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, true);
                        var account = session.GetAccountListModel().GetAccountObjectSet();
                        DialogHelper.ShowOwnedDialog(() => new NewAccount(PortfolioManagerState, account), w);
                        session.GetSessionProvider().CommitChanges();
                    }
                ));
            }

            #endregion 推荐搭配账户


            #region 提示选择默认账户
            // The action here is a method group (SuggestDefaultAccount), which receives the
            // suggestions window as owner.
            if (Session.UserObject.DefaultAccountObject == null)
            {
                suggestionCollection.Add(new ConfirmationMessage(
                    StringResolver.GetString(-997620427),
                    StringResolver.GetString(-997620478),
                    SuggestDefaultAccount
                ));
            }
            #endregion

            // Also added when the user has no default account; this entry's action is
            // SuggestCreateTrade, which opens BrokerageFormulasView.
            if (Session.UserObject.DefaultAccountObject == null)
            {
                suggestionCollection.Add(new ConfirmationMessage(
                    StringResolver.GetString(-997620289),
                    StringResolver.GetString(-997620346),
                    SuggestCreateTrade
                ));
            }

            // If nothing is missing, no window is shown; otherwise a non-modal owned window is
            // opened, and the list built above is copied into its Suggestions.
            if (suggestionCollection.Count > 0)
                DialogHelper.ShowOwnedWindow(() =>
                {
                    var window = new SuggestionsWindow();
                    window.Suggestions.AddRange(suggestionCollection);
                    return window;
                }, this);
        }

        /// <summary>
        /// Action for the default-account suggestion: opens AccountsWindow as a dialog owned by the
        /// suggestions window w rather than by this window.
        /// </summary>
        private void SuggestDefaultAccount(Window w)
        {
            DialogHelper.ShowOwnedDialog(() => GetDefaultAccountSuggestionWindow(), w);
        }

        private Window GetDefaultAccountSuggestionWindow()
        {
            var window = new AccountsWindow(PortfolioManagerState);
            return window;
        }


        /// <summary>
        /// Action for the last suggestion; the dialog is owned by the suggestions window w.
        /// </summary>
        private void SuggestCreateTrade(Window w)
        {
            DialogHelper.ShowOwnedDialog(() => GetCreateTradeWindow(), w);
        }

        private Window GetCreateTradeWindow()
        {
            // Returns BrokerageFormulasView, the same view the broker-related menu items open.
            var window = new BrokerageFormulasView(PortfolioManagerState);
            return window;
        }

        /// <summary>
        /// Switches user: a WindowLoader builds a UsersView and runs the queued action, which
        /// reports progress and then shuts the current session down. Only if the new window opens
        /// does it become the application's main window and this one close.
        /// </summary>
        public void OnConnectItemClick(object sender, ItemClickEventArgs e)
        {
            var windowLoader = new WindowLoader<UsersView>(() => new UsersView(PortfolioManagerState.LicenseState));
            // The queued action awaits the same ShutDownSession used on close; it reports progress
            // first so that a message is shown while feeds stop and changes are saved.
            windowLoader.QueueAction(async reportProgress =>
            {
                reportProgress(StringResolver.GetString(-997620005));
                await Task.Run(() => ShutDownSession());
            });

            UsersView usersView;
            // If opening fails, this window stays open and Application.Current.MainWindow is left
            // unchanged.
            if (windowLoader.TryOpenWindowWithMessages(out usersView, null))
            {
                // The main window is reassigned before Close, so the application keeps a main
                // window while this one closes; any later ShutDownSession call, such as from
                // OnClosed, returns at once because of m_shutdownFlag.
                Application.Current.MainWindow = usersView;
                Close();
            }
        }

        private void OnExitItemClick(object item, ItemClickEventArgs e)
        {
            Close();
        }

        private void OnPrintItemClick(object item, ItemClickEventArgs e)
        {
            // The printer is built over the module host instance and then given this window
            // through NotifyWindow.
            var reportPrinter = new ReportPrinter2(ModuleHost.GetInstance());
            reportPrinter.NotifyWindow(this);
        }

        private void OnKeyboardReferenceClicked(object item, ItemClickEventArgs e)
        {
            // The path is checked first: an existing file is handed to the shell to open, and a
            // missing one produces a message box with the Hand icon instead of an exception.
            if (File.Exists(AppInfo.GetDataFilePath()))
            {
                ShellLauncher.OpenInShell(AppInfo.GetDataFilePath());
            }
            else
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997619155), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Each menu handler from here on builds its window inside a factory lambda passed to
        /// DialogHelper.ShowOwnedDialog with this window as owner, so the window is only created
        /// when the helper runs the factory.
        /// </summary>
        private void OnComponentsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new ComponentWindow(), this);
        }

        private void OnAppSettingsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new AppSettingsWindow(), this);
        }

        /// <summary>
        /// This handler, OnBrokerageFormulasItemClick and OnBrokerDetailsItemClick all open the
        /// same BrokerageFormulasView.
        /// </summary>
        private void OnBrokerListItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new BrokerageFormulasView(PortfolioManagerState), this);
        }

        private void OnStockSplitItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new StockSplitWindow(PortfolioManagerState), this);
        }

        private void OnCorporateActionsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TickerChange(PortfolioManagerState), this);
        }

        private void OnDividendsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new DividendsWindow(PortfolioManagerState), this);
        }

        private void OnTrustDistributionsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TrustDistributionsManagement(PortfolioManagerState), this);
        }

        // Tools: a new trade starts by choosing its instrument type.
        private void OnCommandItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new SelectInstrumentTypeWindow(PortfolioManagerState), this);
        }

        private void OnTradeListItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TradeListWindow(PortfolioManagerState), this);
        }

        private void OnTradeGroupsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TradeGroupsWindow(PortfolioManagerState), this);
        }

        private void OnTradeGroupUnionsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TradeGroupUnionsWindow(PortfolioManagerState), this);
        }

        private void OnAccountsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new AccountsWindow(PortfolioManagerState), this);
        }

        private void DefinitionsButton_Click(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new AlertDefinitionListWindow(this.PortfolioManagerState), this);
        }

        private void OnCustomGridsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new CustomGridsWindow(PortfolioManagerState), this);
        }

        private void OnBrokerageFormulasItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new BrokerageFormulasView(PortfolioManagerState), this);
        }

        private void OnInstrumentFormulaItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new InstrumentFormulaWindow(PortfolioManagerState), this);
        }

        private void ViewAlertResultsButton_Click(object item, ItemClickEventArgs e)
        {
            // Opens a tab through the document manager rather than a dialog; the factory returns
            // the AlertsViewModel without calling LoadView, whereas Analysis_Click calls it.
            m_layoutHelper.OpenDocument(() => new AlertsViewModel(this, this.PortfolioManagerState), StringResolver.GetString(-997585227));
        }

        private void OnCustomChartsItemClick(object item, ItemClickEventArgs e)
        {
            CustomChartsWindow window;
            // A document opens only when TryShowDialog returns true and the user left a chart
            // selected; a null SelectedChart opens nothing. The chart supplies its own panel
            // factory and its name becomes the tab title.
            if (DialogHelper.TryShowDialog(() => new CustomChartsWindow(LineChartViewPanels.Validators), out window, this) && window.SelectedChart != null)
            {
                m_layoutHelper.OpenDocument(window.SelectedChart.CreateFactory(this, PortfolioManagerState), window.SelectedChart.Name);
            }
        }

        private void OnTestingDataItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TestingDataWindow(PortfolioManagerState), this);
        }

        private void btnShowDataFeed_Click(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new DataFeedsWindow(this.PortfolioManagerState), this);
        }

        private void OnImportTransactionItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new ImportTransactionWindow(PortfolioManagerState), this);
        }

        private void OnBrokerDetailsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new BrokerageFormulasView(PortfolioManagerState), this);
        }

        private void OnMarketsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new MarketsWindow(PortfolioManagerState), this);
        }

        /// <summary>
        /// Opens the same AppSettingsWindow as OnAppSettingsItemClick.
        /// </summary>
        private void UserPreferenceButton_OnClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new AppSettingsWindow(), this);
        }

        private void OnTickerListItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new TickerListWindow(PortfolioManagerState), this);
        }

        private void OnCurrenciesItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new CurrencysView(), this);
        }

        private void OnCurrencyConversionMapsItemClick(object item, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new CurrencyConversionMapsWindow(PortfolioManagerState), this);
        }

        private void OnSessionItemClick(object item, ItemClickEventArgs e)
        {
            // Marks every status message for deletion; nothing is removed until
            // DeleteMarkedStatusMessages runs (OnImportItemClick below).
            Session.GetStatusMessageService().MarkAllForDeletion();
        }

        private void OnClearCacheItemClick(object item, ItemClickEventArgs e)
        {
            // Reverses the marking done by OnSessionItemClick for all status messages.
            Session.GetStatusMessageService().UnmarkAllForDeletion();
        }

        private void OnImportItemClick(object item, ItemClickEventArgs e)
        {
            // Deletes only the messages currently marked, so after OnClearCacheItemClick this
            // removes nothing.
            Session.GetStatusMessageService().DeleteMarkedStatusMessages();
        }

        private void OnReloadItemClick(object item, ItemClickEventArgs e)
        {
            // Delegates straight to the data feed engine's Reload.
            PortfolioManagerState.GetDataFeedEngine().Reload();
        }

        // BUTTONS ON LEFT PANEL

        private void UpcomingDividends_Click(object sender, RoutedEventArgs e)
        {
            // Left-panel buttons open tabbed documents: OpenDocument takes a factory for the panel
            // and a resolved title string.
            m_layoutHelper.OpenDocument(() => new UpcomingDividendsPanel(this, PortfolioManagerState), StringResolver.GetString(-997619199));
        }

        private void Summary_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() => new SummaryPanelBinder(this, PortfolioManagerState), StringResolver.GetString(-997618968));
        }

        private void Holdings_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() => new BarItemClickController(this, PortfolioManagerState), StringResolver.GetString(-997618970));
        }

        private void OpenTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            // The panel is built and LoadView is called inside the factory, so the document
            // receives a panel whose view is already loaded. An empty SourceDescriptor array gives
            // a filter with no trade group or union source.
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new OpenTradesGridPanel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()), true);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997618998));
        }

        private void OpenTrades_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                // The final true selects open trades; the pending handlers below pass false to the
                // same two panel types. This panel and the grid panel above share one title
                // string.
                var panel = new OpenTradesPanelModel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()), true);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997618998));
        }

        private void PendingTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                // Same grid panel as OpenTradesGrid_Click, with false for pending trades and its
                // own title.
                var panel = new OpenTradesGridPanel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()), false);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997619032));
        }

        private void PendingTrades_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new OpenTradesPanelModel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()), false);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997619032));
        }

        private void ClosedTrades_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                // ClosedTradesPanel takes no open/pending flag, only the filter; the pivot variant
                // below shares its title string.
                var panel = new ClosedTradesPanel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()));
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997619064));
        }

        private void ClosedTradesPivot_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new ClosedTradesPivotPanel(this, PortfolioManagerState, new TradeFilter(Array.Empty<SourceDescriptor>()));
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997619064));
        }

        private void TradeExpenses_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() => new TradeExpensesPanel(this, PortfolioManagerState), StringResolver.GetString(-997573409));
        }

        private void Dividends_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new DividendsGridViewPanel(this, PortfolioManagerState);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997570380));
        }

        private void TrustDistributions_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new TrustDistributionsGridPanel(this, PortfolioManagerState);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997618832));
        }

        private void Accounts_Click(object sender, RoutedEventArgs e)
        {
            // Only accounts whose status is Open are shown; this factory does not call LoadView.
            m_layoutHelper.OpenDocument(() => new AccountsGridPanel(this, PortfolioManagerState, AccountStatusType.Open), StringResolver.GetString(-997618854));
        }

        private void TradeGroups_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                // Only Open trade groups are shown; LoadView runs before the panel is handed to
                // the document manager.
                var panel = new TradeGroupsGridPanel(this, PortfolioManagerState, TradeGroupStatusType.Open);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997618892));
        }

        private void TradeGroupUnions_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                // Same pattern for trade group unions, filtered to Open.
                var panel = new TradeGroupUnionsPanel(this, PortfolioManagerState, TradeGroupUnionStatusType.Open);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997618763));
        }

        private void Analysis_Click(object sender, RoutedEventArgs e)
        {
            m_layoutHelper.OpenDocument(() =>
            {
                var panel = new AlertsViewModel(this, PortfolioManagerState);
                panel.LoadView();
                return panel;
            }, StringResolver.GetString(-997585227));
        }

        private void WatchLists_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new WatchListsView(PortfolioManagerState), this);
        }

        private void OpenWatchList_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext must be a WatchListObject, as bound by the
            // watch-list template; any other type throws InvalidCastException here.
            var watchListObject = (WatchListObject)((FrameworkElement)sender).DataContext;
            // The resolved string is a format string whose first argument is the watch list's
            // name.
            string title = string.Format(StringResolver.GetString(-997618795), watchListObject.Name);
            // Only the watch list's ID is captured by the factory, so the grid loader works from
            // the ID rather than the object instance.
            m_layoutHelper.OpenDocument(() => new WatchListGridLoader(this, this.PortfolioManagerState, watchListObject.TypeSafeWatchListObjectID), title);
        }

        private void OpenAccount_Click(object sender, RoutedEventArgs e)
        {
            AccountObject accountObject = (AccountObject)((FrameworkElement)sender).DataContext;
            string title = string.Format(StringResolver.GetString(-997618880), accountObject.Name);

            m_layoutHelper.OpenDocument(() => new AccountTransactionsPanel(this, this.PortfolioManagerState, accountObject.TypeSafeAccountObjectID), title);
        }

        private void OpenReport_Click(object sender, RoutedEventArgs e)
        {
            // The report definition bound to the clicked element supplies both the panel factory
            // and the tab title.
            var reportDefinition = (IReportDefinition)((FrameworkElement)sender).DataContext;
            m_layoutHelper.OpenDocument(reportDefinition.CreateRequestFactory(this, PortfolioManagerState), reportDefinition.Name);
        }

        private void OpenCustomView_Click(object sender, RoutedEventArgs e)
        {
            // Same as OpenReport_Click, but the bound object is an IWindowDescriptor and supplies
            // a factory through CreateFactory.
            var windowDescriptor = (IWindowDescriptor)((FrameworkElement)sender).DataContext;
            m_layoutHelper.OpenDocument(windowDescriptor.CreateFactory(this, PortfolioManagerState), windowDescriptor.Name);
        }

        private void TradeGroup_OpenTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            // Trade-group handlers: the bound TradeGroupObject becomes a single-source filter
            // built from its ID, and the group's name is formatted into the tab title.
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            // true selects open trades, as in the left-panel version; the title format is shared
            // with TradeGroupUnion_OpenTradesGrid_Click.
            m_layoutHelper.OpenDocument(() => new OpenTradesGridPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) }), true), string.Format(StringResolver.GetString(-997618914), tradeGroupObject.Name));
        }

        private void TradeGroup_OpenTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new OpenTradesPanelModel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) }), true), string.Format(StringResolver.GetString(-997618914), tradeGroupObject.Name));
        }

        private void TradeGroup_PendingTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            // false selects pending trades; the pending title format is shared by the grid and
            // model variants for groups and unions.
            m_layoutHelper.OpenDocument(() => new OpenTradesGridPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) }), false), string.Format(StringResolver.GetString(-997618701), tradeGroupObject.Name));
        }

        private void TradeGroup_PendingTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new OpenTradesPanelModel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) }), false), string.Format(StringResolver.GetString(-997618701), tradeGroupObject.Name));
        }

        private void TradeGroup_ClosedTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            // Closed trades for one group; the pivot handler below uses the same title format.
            m_layoutHelper.OpenDocument(() => new ClosedTradesPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) })), string.Format(StringResolver.GetString(-997618730), tradeGroupObject.Name));
        }

        private void TradeGroup_ClosedTradesPivot_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupObject tradeGroupObject = (TradeGroupObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new ClosedTradesPivotPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroups(tradeGroupObject.TypeSafeTradeGroupObjectID) })), string.Format(StringResolver.GetString(-997618730), tradeGroupObject.Name));
        }

        private void TradeGroupUnion_OpenTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            // Union handlers mirror the group handlers, but the filter source is built with
            // FromTradeGroupUnions from the union's ID.
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            // Uses the same open-trades title format as the group version, so a group and a union
            // with the same name produce the same title.
            m_layoutHelper.OpenDocument(() => new OpenTradesGridPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) }), true), string.Format(StringResolver.GetString(-997618914), tradeGroupUnionObject.Name));
        }

        private void TradeGroupUnion_OpenTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new OpenTradesPanelModel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) }), true), string.Format(StringResolver.GetString(-997618914), tradeGroupUnionObject.Name));
        }

        private void TradeGroupUnion_PendingTradesGrid_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new OpenTradesGridPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) }), false), string.Format(StringResolver.GetString(-997618701), tradeGroupUnionObject.Name));
        }

        private void TradeGroupUnion_PendingTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new OpenTradesPanelModel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) }), false), string.Format(StringResolver.GetString(-997618701), tradeGroupUnionObject.Name));
        }

        private void TradeGroupUnion_ClosedTrades_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new ClosedTradesPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) })), string.Format(StringResolver.GetString(-997618730), tradeGroupUnionObject.Name));
        }

        private void TradeGroupUnion_ClosedTradesPivot_Click(object sender, RoutedEventArgs e)
        {
            TradeGroupUnionObject tradeGroupUnionObject = (TradeGroupUnionObject)((FrameworkElement)sender).DataContext;

            m_layoutHelper.OpenDocument(() => new ClosedTradesPivotPanel(this, this.PortfolioManagerState, new TradeFilter(new[] { SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID) })), string.Format(StringResolver.GetString(-997618730), tradeGroupUnionObject.Name));
        }

        private void StatusMessage_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast to Button, not FrameworkElement, so this handler expects to be
            // attached only to a Button whose DataContext is a StatusMessageObject.
            var button = (Button)sender;
            var statusMessageObject = (StatusMessageObject)button.DataContext;

            // The message's Data is passed to a JSON viewer dialog owned by this window.
            DialogHelper.ShowOwnedDialog(() => new JsonViewerWindow(statusMessageObject.Data), this);
        }

        private void DataFeed_AddDataFeed_Click(object sender, RoutedEventArgs e)
        {
            var dataFeedGroupInfo = (DataFeedGroupInfo)((FrameworkElement)sender).DataContext;
            // The group key of the clicked DataFeedGroupInfo identifies which group the engine
            // adds a data feed to.
            PortfolioManagerState.GetDataFeedEngine().AddDataFeed(dataFeedGroupInfo.GroupKey);
        }

        private void DataFeed_RemoveDataFeed_Click(object sender, RoutedEventArgs e)
        {
            var dataFeedGroupInfo = (DataFeedGroupInfo)((FrameworkElement)sender).DataContext;
            // Same lookup as the add handler; the engine removes a data feed from the group with
            // this key.
            PortfolioManagerState.GetDataFeedEngine().RemoveDataFeed(dataFeedGroupInfo.GroupKey);
        }
    }
}
