/*
 * A WPF window for entering a new open forex trade. The constructor creates the trade object
 * through the repository and builds child sessions for trade expenses and trading notes on the
 * same session provider. It then lets helper classes link this window's properties and apply
 * defaults, and calls InitializeComponent last. Expenses and notes are added or removed through
 * the child sessions or through owned dialogs. OK and Apply validate the trade and its expenses
 * and commit the shared unit of work before closing; OK also opens a fresh window of the same kind
 * under this window's owner.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views {
    /// <summary>
    /// Interaction logic for the OpenForexTradeWindow.xaml.
    /// </summary>
    [ViewName("NewOpenForexTrade")]
    public sealed partial class OpenForexTradeWindow2 : SessionWindowBase, IOpenForexTradeWindow, IOpenTradeWindow2 {
        /// <summary>
        /// Kept so that the OK button can pass the same repository to the next entry window it
        /// opens.
        /// </summary>
        private readonly IObjectRepository<OpenTradeBaseObject> repository;
        /// <summary>
        /// Both child sessions are built from the session provider with the flag false and the new
        /// trade object, so expenses and notes attach to this trade.
        /// </summary>
        private readonly TradeExpenseSessions tradeExpensesSession;
        private readonly TradingNoteListProvider tradingNotesSession;
        /// <summary>
        /// Built from the current user, the repository, the trade as its base type and both child
        /// repositories.
        /// </summary>
        private readonly ChangeLogWriter<OpenTradeBaseObject> changeLogWriter;
        private readonly PropertyChangedLinks links;
        private readonly IBusinessModelState businessModelState;
        private readonly TradeEntryState userInterfaceState;
        private readonly TradeCurrencyViewModel currencyState;
        /// <summary>
        /// Stays null until a value is assigned; until then the getter below falls back to the
        /// session's currency pair collection.
        /// </summary>
        private TickerCollection<CurrencyPairTickerObject, TickerBaseObject> currencyPairTickerController;

        private readonly OpenForexTradeObject openForexTradeObject;
        private OutputFieldFormulasList outputFieldFormulas;
        private MarketObject selectedMarketObject;
        private InstrumentFormulaObject selectedInstrumentFormulaObject;
        /// <summary>
        /// Filled lazily on the first read of InstrumentFormulaObjects, then reused.
        /// </summary>
        private List<InstrumentFormulaObject> forexInstrumentFormulaObjects;
        private TradeExpenseObject selectedTradeExpenseObject;
        private TradingNoteObject selectedTradingNoteObject;

        /// <summary>
        /// Order matters here: the trade object must exist before the child sessions that take it,
        /// and both sessions must exist before the change log writer that reads their repositories.
        /// </summary>
        public OpenForexTradeWindow2(ViewContext2 portfolioManagerState, IObjectRepository<OpenTradeBaseObject> repository) : base(portfolioManagerState, repository.GetUnitOfWorkProvider())
        {
            this.businessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());
            // Every linked property change is forwarded to this window's own property-changed
            // notification.
            this.links = new PropertyChangedLinks(x => RaisePropertyChanged(x));
            this.repository = repository;
            this.openForexTradeObject = repository.CreateObject<OpenForexTradeObject>();
            tradeExpensesSession = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenForexTradeObject);
            tradingNotesSession = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenForexTradeObject);
            changeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, repository, OpenTradeBaseObject, tradeExpensesSession.TradeExpensesSession, tradingNotesSession.TradingNotesSession);
            userInterfaceState = new TradeEntryState();
            currencyState = new TradeCurrencyViewModel();
            // TradeObject returns the forex trade created above, so the currency state starts from
            // that trade.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            // All links are registered on the shared links object before the defaults below are
            // applied.
            TradeWindowHelper.LinkTradeWindowProperties(links, this);
            TradeWindowBindings.LinkInstrumentAndTicker(links, this);
            ForexTradeHelper.LinkSelectedMarketObject(links, this);
            TradeWindowBindings.LinkInstrumentAndTicker(links, this);
            TradeWindowBindings.LinkOpenTradeFields(links, this);
            OpenMarginTradeLinker.LinkOpenMarginTrade(links, this);
            ForexTradeHelper.LinkLotSize(links, this);
            TradeWindowHelper.SetDefaultForexInstrumentFormula(this);
            TradeWindowBindings.ApplyDefaultAccountAndBrokerage(this);
            ForexTradeHelper.ApplyDefaultMarketObject(this);
            // Runs after the defaults are set, so the XAML bindings read already initialized
            // values.
            InitializeComponent();
        }

        /// <summary>
        /// The base dependencies are added first, and then two derived properties of this window.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> d) {
            base.InitializePropertyDependencyTree(d);
            // IsTradeExpenseObjectSelected is computed from SelectedTradeExpenseObject, so it is
            // registered as depending on it.
            AddPropertyDependency(d, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
            // TickerBaseObjects is read through CurrencyPairTickerAsTickerController, so it
            // depends on that property.
            AddPropertyDependency(d, () => TickerBaseObjects, () => CurrencyPairTickerAsTickerController);
        }

        public SessionWindowBase This { get { return this; } }

        public IBusinessModelState BusinessModelState { get { return businessModelState; } }
        public TradeEntryState UserInterfaceState { get { return userInterfaceState; } }
        public TradeCurrencyViewModel CurrencyState { get { return currencyState; } }

        /// <summary>
        /// These lists are fetched from the session on every read; the window keeps no copy of
        /// them.
        /// </summary>
        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects { get { return Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection; } }
        public SortableBindingList<AccountObject> ActiveAccountObjects { get { return Session.GetAccountListModel().ActiveAccountObjects; } }
        public SortableBindingList<MarketObject> MarketObjects { get { return Session.GetMarketObjectCache().FxMarketObjects; } }
        public TickerCollection<CurrencyPairTickerObject, TickerBaseObject> CurrencyPairTickerAsTickerController {
            // Falls back to the session's currency pair collection while no controller has been
            // assigned.
            get { if(currencyPairTickerController == null) { return Session.GetCurrencyPairBaseCollection(); } else { return currencyPairTickerController; } }
            set { SetProperty(ref currencyPairTickerController, value, () => GetPropertyName(() => CurrencyPairTickerAsTickerController), new { CurrencyPairTickerAsTickerController }); }
        }
        /// <summary>
        /// Comes from whichever ticker controller is current, either the assigned one or the
        /// session fallback.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects { get { return CurrencyPairTickerAsTickerController.GetTickers().DatabaseModelObjectCollection; } }
        public SortableBindingList<CurrencyObject> CurrencyObjects { get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; } }
        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects { get { return Session.GetTradeGroupRepository().ActiveTradeGroupObjects; } }

        public OpenForexTradeObject OpenForexTradeObject { get { return openForexTradeObject; } }
        /// <summary>
        /// The same trade object is exposed under four types, so helpers that expect a margin, base
        /// or general trade all work on one instance.
        /// </summary>
        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject { get { return OpenForexTradeObject; } }
        public OpenTradeBaseObject OpenTradeBaseObject { get { return OpenForexTradeObject; } }
        public ITradeObject TradeObject { get { return OpenForexTradeObject; } }

        public OutputFieldFormulasList OutputFieldFormulas {
            get { return outputFieldFormulas; }
            set { SetProperty(ref outputFieldFormulas, value, () => GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas }); }
        }

        /// <summary>
        /// Only creates a new expense object in the child expense repository; no other state
        /// changes here.
        /// </summary>
        private void addTradeExpense_Clicked(object sender, RoutedEventArgs e) {
            tradeExpensesSession.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void removeTradeExpense_Clicked(object sender, RoutedEventArgs e) {
            // Both the selection check and the yes or no confirmation must pass before the expense
            // is deleted.
            if(ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject)) {
                if(ValidationHelpers.ConfirmYesNo(this)) {
                    tradeExpensesSession.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
                }
            }
        }

        private void addTradingNote_OnClicked(object sender, RoutedEventArgs e) {
            // The note dialog gets the notes object set from the child session and is owned by
            // this window.
            var tradingNotes = tradingNotesSession.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void editTradingNote_OnClicked(object sender, RoutedEventArgs e) {
            if(ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject)) {
                // The edit dialog receives the nested collection for the selected note instead of
                // the note itself.
                var tradingNoteLink = tradingNotesSession.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        private void removeTradingNote_OnClicked(object sender, RoutedEventArgs e) {
            if(ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject)) {
                if(ValidationHelpers.ConfirmYesNo(this)) {
                    tradingNotesSession.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
                }
            }
        }

        private void cancelButtonOnClicked(object sender, RoutedEventArgs e) {
            // The window closes only on Yes; any other answer leaves it open and unchanged.
            if(DXMessageBox.Show((FrameworkElement)this, MessageStrings.Cancel_destroys_all_changes, MessageStrings.Question_cancel_all_changes_and_close_window, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
                this.Close();
            }
        }

        /// <summary>
        /// Save and new: after a successful commit, a fresh entry window with the same repository
        /// opens under this window's owner, and this window closes.
        /// </summary>
        private void okButtonOnClicked(object sender, RoutedEventArgs e) {
            if(ObjectValidationAndHandling()) {
                DialogHelper.ShowOwnedDialog(() => new OpenForexTradeWindow2(PortfolioManagerState, repository), this.Owner);
                this.Close();
            }
        }

        /// <summary>
        /// Like OK, but only closes after a successful commit.
        /// </summary>
        private void applyButtonOnClicked(object sender, RoutedEventArgs e) {
            if(ObjectValidationAndHandling()) {
                this.Close();
            }
        }

        /// <summary>
        /// Hands the whole check-and-save step to a helper and does not close the window.
        /// </summary>
        private void validateButtonOnClicked(object sender, RoutedEventArgs e) {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        /// <summary>
        /// Errors from the trade validator and the expense list validator are merged and shown
        /// together. For example, one invalid trade field and one invalid expense give two errors,
        /// and nothing is committed. The unit of work is committed only when the merged collection
        /// has no errors.
        /// </summary>
        private bool ObjectValidationAndHandling() {
            var objectValidator = new OpenForexTradeObjectValidator(OpenForexTradeObject);
            var orderExpensesListValidator = new TradeExpenseObjectsValidator(TradeObject);
            var errorCollector = Errors.Merge(objectValidator.Errors, orderExpensesListValidator.Errors);
            if(errorCollector.HasErrors) {
                ValidationHelpers.ShowValidationErrors(this, errorCollector);
                return false;
            }
            else {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                return true;
            }
        }

        /// <summary>
        /// Ticker edits in the editor are routed to a helper that confirms the change for this
        /// window.
        /// </summary>
        private void KeyDownHandling(DependencyObject sender, ProcessNewValueEventArgs e) {
            ForexTradeHelper.ConfirmTickerChange(this, e);
        }

        /// <summary>
        /// Gets or sets the selected object of type
        /// </summary>
        public TradeExpenseObject SelectedTradeExpenseObject {
            get { return selectedTradeExpenseObject; }
            set { SetProperty(ref selectedTradeExpenseObject, value, () => GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject }); }
        }

        /// <summary>
        /// Gets or sets the selected object of type
        /// </summary>
        public MarketObject SelectedMarketObject {
            get { return selectedMarketObject; }
            set { SetProperty(ref selectedMarketObject, value, () => GetPropertyName(() => SelectedMarketObject), new { SelectedMarketObject }); }
        }

        public InstrumentFormulaObject SelectedInstrumentFormulaObject {
            get { return selectedInstrumentFormulaObject; }
            set { SetProperty(ref selectedInstrumentFormulaObject, value, () => GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject }); }
        }

        public List<InstrumentFormulaObject> InstrumentFormulaObjects {
            get {
                if(forexInstrumentFormulaObjects == null) {
                    // The forex formulas are queried once from the current unit of work; later
                    // reads return the same list.
                    forexInstrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Forex));
                }
                return forexInstrumentFormulaObjects;
            }
        }

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession { get { return tradeExpensesSession.TradeExpensesSession; } }
        /// <summary>
        /// True only while an expense is selected; notifications follow SelectedTradeExpenseObject
        /// through the dependency registered above.
        /// </summary>
        public bool IsTradeExpenseObjectSelected { get { return SelectedTradeExpenseObject != null; } }

        /// <summary>
        /// Exposes the child notes repository so the window's bindings can list the trade's notes.
        /// </summary>
        public IObjectRepository<TradingNoteObject> TradingNotesSession { get { return tradingNotesSession.TradingNotesSession; } }

        /// <summary>
        /// Gets or sets the selected object of type TradingNoteObject
        /// </summary>
        public TradingNoteObject SelectedTradingNoteObject {
            get { return selectedTradingNoteObject; }
            set { SetProperty(ref selectedTradingNoteObject, value, () => GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject }); }
        }
    }
}
