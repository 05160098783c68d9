/*
 * Code-behind for a window that enters one new share trade. The constructor creates the trade in
 * the given repository and builds expense and note providers over it. It then wires
 * property-change links and applies default values, and loads the markup last. Button handlers
 * edit expenses and notes through those providers, check the trade and its expenses before
 * committing the session's unit of work, and close the window. Most properties expose session
 * lists and selection state for binding; change notices come from SetProperty or from the
 * dependency tree built in InitializePropertyDependencyTree.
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

namespace Views
{
    [ViewName("NewOpenShareTrade")]
    public sealed partial class OpenShareTradeWindow : SessionWindowBase, IOpenShareTradeWindow
    {
        /// <summary>
        /// Kept so CreateNewTradeWindow can open the next window against the same repository.
        /// </summary>
        private readonly IObjectRepository<OpenTradeBaseObject> tradeRepository;
        private readonly TradeExpenseSessions tradeExpensesSetup;
        private readonly TradingNoteListProvider tradingNotesSetup;
        private readonly ChangeLogWriter<OpenTradeBaseObject> changeLogWriter;
        private readonly PropertyChangedLinks propertyChangedLinks;
        private readonly IBusinessModelState businessModelState;
        private readonly TradeEntryState userInterfaceState;
        private readonly TradeCurrencyViewModel currencyState;

        /// <summary>
        /// Stays null until a value is set; the StockTickerAsTickerController getter falls back to
        /// the session's collection while it is null.
        /// </summary>
        private TickerCollection<StockTickerObject, TickerBaseObject> stockTickerAsTickerController;

        public OpenShareTradeWindow(ViewContext2 portfolioManagerState, IObjectRepository<OpenTradeBaseObject> tradeRepository)
            : base(portfolioManagerState, tradeRepository.GetUnitOfWorkProvider())
        {
            // Every link registered on propertyChangedLinks reports through RaisePropertyChanged,
            // so a linked change surfaces as this window's own property notice.
            businessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());

            propertyChangedLinks = new PropertyChangedLinks(
                element =>
                {
                    RaisePropertyChanged(element);
                });

            this.tradeRepository = tradeRepository;
            // The trade object must exist before the next three lines, which pass it to both
            // providers and, through OpenTradeBaseObject, to the change log writer.
            OpenShareTradeObject = tradeRepository.CreateObject<OpenShareTradeObject>();
            tradeExpensesSetup = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenShareTradeObject);
            tradingNotesSetup = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenShareTradeObject);
            // Reads OpenTradeBaseObject, which returns the object created above, and the sessions
            // of both providers, so it has to follow them.
            this.changeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, tradeRepository, OpenTradeBaseObject, tradeExpensesSetup.TradeExpensesSession, tradingNotesSetup.TradingNotesSession);
            this.userInterfaceState = new TradeEntryState();
            this.currencyState = new TradeCurrencyViewModel();

            // Needs currencyState from the line before, because CurrencyState returns that field.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(propertyChangedLinks, this);
            TradeWindowBindings.LinkInstrumentAndTicker(propertyChangedLinks, this);
            OpenShareTradeActions.LinkSelectedMarketObject(propertyChangedLinks, this);
            TradeWindowBindings.LinkOpenTradeFields(propertyChangedLinks, this);

            // The links are registered above, before these defaults are set. InitializeComponent
            // runs only after both, so the markup loads against a trade that already has its
            // defaults.
            TradeWindowHelper.SetDefaultShareInstrumentFormula(this);
            TradeWindowBindings.ApplyDefaultAccountAndBrokerage(this);
            OpenShareTradeActions.SetDefaultMarketObject(this);

            InitializeComponent();
        }

        /// <summary>
        /// Adds two read-only properties to the dependency tree next to the ones from the base
        /// class. Each has no setter and is computed from the second property in its pair.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> aggregatedDependentUpons)
        {
            base.InitializePropertyDependencyTree(aggregatedDependentUpons);

            this.AddPropertyDependency(aggregatedDependentUpons, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
            this.AddPropertyDependency(aggregatedDependentUpons, () => TickerBaseObjects, () => StockTickerAsTickerController);
        }

        #region Window

        /// <summary>
        /// After a successful save, opens a fresh entry window and closes this one. The new window
        /// gets this window's Owner rather than this window, so it is tied to the same owner.
        /// </summary>
        private void saveRecord(object sender, RoutedEventArgs e)
        {
            if (Save())
            {
                DialogHelper.ShowOwnedDialog(CreateNewTradeWindow, Owner);
                Close();
            }
        }

        private Window CreateNewTradeWindow()
        {
            return new OpenShareTradeWindow(PortfolioManagerState, tradeRepository);
        }

        /// <summary>
        /// Returns true only when neither validator reports an error. In that case the whole unit
        /// of work is committed, which holds the trade and anything else pending in the session. On
        /// false the errors are shown and nothing is written.
        /// </summary>
        private bool Save()
        {
            var tradeObjectValidator = new OpenShareTradeObjectValidator(OpenShareTradeObject);
            var tradeExpenseValidator = new TradeExpenseObjectsValidator(TradeObject);

            // Errors from both validators are combined, so one message lists trade and expense
            // problems together.
            var validationErrors = Errors.Merge(tradeObjectValidator.Errors, tradeExpenseValidator.Errors);

            if (!validationErrors.HasErrors)
            {
                // The session is saved only once validation has passed. On failure the session is
                // left as the user left it.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                return true;
            }

            ValidationHelpers.ShowValidationErrors(this, validationErrors);

            return false;
        }

        /// <summary>
        /// Fires when an editor gets a value that is not in its list. Confirming and applying it as
        /// a stock ticker is left to OpenShareTradeActions.
        /// </summary>
        private void dependentPropertiesProcessNew(DependencyObject sender, ProcessNewValueEventArgs e)
        {
            OpenShareTradeActions.ConfirmAndApplyStockTicker(this, e);
        }

        /// <summary>
        /// Unlike saveRecord and SaveAndCreateTradeYes, this does not call Save; validation and
        /// saving are handled by TradeWindowBindings.
        /// </summary>
        private void SaveTrade(object sender, RoutedEventArgs e)
        {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        /// <summary>
        /// Adds a blank expense to the expense session without selecting it.
        /// </summary>
        private void NewTradeExpense(object sender, RoutedEventArgs e)
        {
            tradeExpensesSetup.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        /// <summary>
        /// Both the validation check and the Yes/No confirmation must pass before the selected
        /// expense is removed from the session. The removal is committed only with the next save.
        /// </summary>
        private void DeleteTradeExpense(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                {
                    tradeExpensesSetup.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
                }
            }
        }

        /// <summary>
        /// The edit window gets the nested collection for the selected note rather than the note
        /// itself, and it is owned by this window.
        /// </summary>
        private void ShowTradingNoteWindow(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                var tradingNoteLink = tradingNotesSetup.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        private void NewTradingNote(object sender, RoutedEventArgs e)
        {
            var tradingNotes = tradingNotesSetup.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void DeleteTradingNote(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so the confirmation is asked only after the selected note
            // passes validation.
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                tradingNotesSetup.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
            }
        }

        /// <summary>
        /// Overloads Window.Close as a click handler. Only a Yes answer closes the window; No
        /// leaves the entry and the session as they are.
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == DXMessageBox.Show(this, "Exit Win/Loss Register", "Exit Win/Loss Register", MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                Close();
            }
        }

        /// <summary>
        /// Same as saveRecord but closes without opening another entry window.
        /// </summary>
        private void SaveAndCreateTradeYes(object sender, RoutedEventArgs e)
        {
            if (Save())
            {
                Close();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns this window typed as SessionWindowBase.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => businessModelState;

        public TradeEntryState UserInterfaceState => userInterfaceState;

        public TradeCurrencyViewModel CurrencyState => currencyState;
        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;
        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;
        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().OrdinaryMarketObjects;
        /// <summary>
        /// When no collection has been set, each read returns the session's stock ticker collection
        /// without storing it. Setting null brings that fallback back.
        /// </summary>
        public TickerCollection<StockTickerObject, TickerBaseObject> StockTickerAsTickerController
        {
            get
            {
                if (stockTickerAsTickerController == null)
                    return Session.GetStockTickerBaseCollection();

                return stockTickerAsTickerController;
            }

            set
            {
                SetProperty(
                    ref stockTickerAsTickerController,
                    value,
                    () => this.GetPropertyName(() => StockTickerAsTickerController),
                    new { StockTickerAsTickerController });
            }
        }
        /// <summary>
        /// Reads through StockTickerAsTickerController. The dependency tree ties it to that
        /// property, since it has no setter of its own.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects => StockTickerAsTickerController.GetTickers().DatabaseModelObjectCollection;
        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;
        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public OpenShareTradeObject OpenShareTradeObject { get; }
        /// <summary>
        /// OpenTradeBaseObject and TradeObject return the same instance as OpenShareTradeObject,
        /// typed for helpers that take the base class or the interface.
        /// </summary>
        public OpenTradeBaseObject OpenTradeBaseObject => OpenShareTradeObject;

        public ITradeObject TradeObject => OpenShareTradeObject;

        private OutputFieldFormulasList outputFieldFormulas;

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get { return outputFieldFormulas; }
            set
            {
                SetProperty(
                    ref outputFieldFormulas,
                    value,
                    () => this.GetPropertyName(() => OutputFieldFormulas),
                    new { OutputFieldFormulas });
            }
        }

        private MarketObject selectedMarketObject;

        public MarketObject SelectedMarketObject
        {
            get { return selectedMarketObject; }
            set
            {
                SetProperty(
                    ref selectedMarketObject,
                    value,
                    () => this.GetPropertyName(() => SelectedMarketObject),
                    new { SelectedMarketObject });
            }
        }

        private InstrumentFormulaObject selectedInstrumentFormulaObject;

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get { return selectedInstrumentFormulaObject; }
            set
            {
                SetProperty(
                    ref selectedInstrumentFormulaObject,
                    value,
                    () => this.GetPropertyName(() => SelectedInstrumentFormulaObject),
                    new { SelectedInstrumentFormulaObject });
            }
        }

        /// <summary>
        /// Filled on first read and then cached for the life of the window.
        /// </summary>
        private List<InstrumentFormulaObject> instrumentFormulaObjects;
        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                if (instrumentFormulaObjects == null)
                {
                    // Queries share formulas once through the session's current unit of work.
                    // Later changes to the cache are not picked up by this window.
                    instrumentFormulaObjects = CollectionExtensions.AsReusable(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Share));
                }

                return instrumentFormulaObjects;
            }
        }

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => tradeExpensesSetup.TradeExpensesSession;

        private TradeExpenseObject selectedTradeExpenseObject;
        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get { return selectedTradeExpenseObject; }
            set
            {
                SetProperty(
                     ref selectedTradeExpenseObject,
                     value,
                     () => this.GetPropertyName(() => SelectedTradeExpenseObject),
                     new { SelectedTradeExpenseObject });
            }
        }

        /// <summary>
        /// Has no setter; the entry for it in InitializePropertyDependencyTree ties its change
        /// notice to SelectedTradeExpenseObject.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        public IObjectRepository<TradingNoteObject> TradingNotesSession => tradingNotesSetup.TradingNotesSession;
        private TradingNoteObject selectedTradingNoteObject;
        public TradingNoteObject SelectedTradingNoteObject
        {
            get { return selectedTradingNoteObject; }
            set
            {
                SetProperty(
                    ref selectedTradingNoteObject,
                    value,
                    () => this.GetPropertyName(() => SelectedTradingNoteObject),
                    new { SelectedTradingNoteObject });
            }
        }
        #endregion
    }
}
