/*
 * Runs a window for closing an open forex trade. The constructor creates a close-trade object from
 * the given open trade, then builds the sell-quantity list and the expense and trading-note
 * sessions around that close trade, plus a change-log writer over them, and links property-change
 * notifications before the XAML is loaded. Event handlers let the user choose sell quantities, add
 * or remove expenses and notes, edit notes, submit the close, or cancel. Save runs two validators
 * and merges their errors. Only when there are none does it apply the sell quantities, commit the
 * session's unit of work and close the window.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaktionslogik für NewCloseForexTrade.xaml
    /// </summary>
    [ViewName("NewCloseForexTrade")]
    public sealed partial class CloseForexTradeWindow : SessionWindowBase, IForexTradeWindow, IMarginTradeWindow, ICloseTradeWindow, ITradeWindow
    {
        private readonly IObjectRepository<CloseTradeBaseObject> _closeTradeBaseSession;
        private readonly TradingNoteListProvider _tradingNoteListProvider;
        private readonly TradeExpenseSessions _tradeExpenseSessions;
        private readonly ChangeLogWriter<CloseTradeBaseObject> _changeLogWriter;
        private readonly PropertyChangedLinks _propertyChangeLinks;
        private readonly IBusinessModelState _businessModelState;
        private readonly TradeEntryState _userInterfaceState;
        private readonly TradeCurrencyViewModel _currencyState;
        /// <summary>
        /// Set during construction by the default-formula helper and later by the user, so the
        /// property setter raises change notifications.
        /// </summary>
        private InstrumentFormulaObject _selectedInstrumentFormulaObject;
        /// <summary>
        /// Filled lazily by the InstrumentFormulaObjects getter on its first read and reused
        /// afterwards.
        /// </summary>
        private List<InstrumentFormulaObject> _instrumentFormulaObjects;
        private OutputFieldFormulasList _outputFieldFormulas;
        private readonly CloseForexTradeObject _closeForexTradeObject;
        private readonly OpenForexTradeObject _openForexTradeObject;
        private readonly UserSellQuantitiesList _userSellQuantitiesList;
        private TradeExpenseObject _selectedTradeExpenseObject;
        private TradingNoteObject _selectedTradingNoteObject;

        public CloseForexTradeWindow(
            ViewContext2 aPmState,
            IObjectRepository<CloseTradeBaseObject> aCloseTradeBaseSession,
            OpenForexTradeObject aOpenForexTradeObject) : base(aPmState, aCloseTradeBaseSession.GetUnitOfWorkProvider())
        {
            // Must be assigned before the sell-quantity list is built, because that list receives
            // the BusinessModelState property, which returns this field.
            _businessModelState = new BusinessModelContext(aPmState, Session.GetSessionProvider());
            _propertyChangeLinks = new PropertyChangedLinks(RaisePropertyChanged);

            _closeTradeBaseSession = aCloseTradeBaseSession;

            _openForexTradeObject = aOpenForexTradeObject;
            // The close trade has to exist before the expense and note sessions are built, since
            // they read the CloseForexTradeObject property, which returns this field and would
            // still be null at that point otherwise.
            _closeForexTradeObject = CloseTradesRepository.CreateCloseForexTrade(
                aCloseTradeBaseSession,
                aOpenForexTradeObject);
            // The assignment strategy comes from the application-wide settings, so all close-trade
            // windows share the setting that is current when this window is created.
            _userSellQuantitiesList = new UserSellQuantitiesList(
                BusinessModelState,
                AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType,
                aOpenForexTradeObject);

            _tradeExpenseSessions = new TradeExpenseSessions(
                Session.GetSessionProvider(),
                false,
                CloseForexTradeObject);

            _tradingNoteListProvider = new TradingNoteListProvider(
                Session.GetSessionProvider(),
                false,
                CloseForexTradeObject);

            // Built after the expense and note sessions, because it takes both of their sessions
            // along with the close-trade repository and the current user.
            _changeLogWriter =
                CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(
                    Session.UserObject,
                    aCloseTradeBaseSession,
                    CloseTradeBaseObject,
                    _tradeExpenseSessions.TradeExpensesSession,
                    _tradingNoteListProvider.TradingNotesSession);

            _userInterfaceState = new TradeEntryState();
            _currencyState = new TradeCurrencyViewModel();

            // TradeObject is the close trade created above, and CurrencyState is only assigned on
            // the line before, so this call has to come after both.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);

            // These helpers receive the window itself and read its properties through its
            // interfaces, so they run only after every readonly field has been assigned.
            TradeWindowHelper.LinkTradeWindowProperties(_propertyChangeLinks, this);

            TradeWindowService.LinkSelectedInstrument(_propertyChangeLinks, this);
            TradeWindowService.LinkTradeValues(_propertyChangeLinks, this);

            // The default formula is set before InitializeComponent, so the XAML loads with a
            // formula already selected.
            TradeWindowHelper.SetDefaultForexInstrumentFormula(this);
            InitializeComponent();
        }

        public override void InitializePropertyDependencyTree(
            PropertyDependencyTree<string, string> aPropertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(aPropertyDependencyTree);

            // IsTradeExpenseObjectSelected has no setter, so registering it as dependent on
            // SelectedTradeExpenseObject lets a selection change also raise a notification for the
            // flag.
            this.AddPropertyDependency(aPropertyDependencyTree, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
        }

        /// <summary>
        /// Exposes the window as its base type for code that only sees the implemented interfaces.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => _businessModelState;

        public TradeEntryState UserInterfaceState => _userInterfaceState;

        public TradeCurrencyViewModel CurrencyState => _currencyState;

        /// <summary>
        /// Read from the session on every access, with no copy kept here.
        /// </summary>
        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder()
            .DatabaseModelObjectCollection;

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get => _selectedInstrumentFormulaObject;
            set => this.SetProperty(ref _selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject });
        }

        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                // The query runs only while the cached list is null, so later reads return the
                // same list without touching the unit of work again.
                if (_instrumentFormulaObjects == null)
                    _instrumentFormulaObjects =
                        CollectionExtensions.AsReusable(
                            InstrumentFormulaCache.QueryByInstrumentType(
                                Session.GetSessionProvider().GetUnitOfWork(),
                                false,
                                InstrumentType.Forex));

                return _instrumentFormulaObjects;
            }
        }

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get => _outputFieldFormulas;
            set => this.SetProperty(ref _outputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas });
        }

        /// <summary>
        /// All of the following trade properties return one of two objects, the close trade or the
        /// open trade, typed as the base classes each interface expects.
        /// </summary>
        public CloseForexTradeObject CloseForexTradeObject => _closeForexTradeObject;

        public CloseMarginTradeBaseObject CloseMarginTradeBaseObject => CloseForexTradeObject;

        public CloseTradeBaseObject CloseTradeBaseObject => CloseForexTradeObject;

        public ITradeObject TradeObject => CloseForexTradeObject;

        public OpenForexTradeObject OpenForexTradeObject => _openForexTradeObject;

        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => OpenForexTradeObject;

        public OpenTradeBaseObject OpenTradeBaseObject => OpenForexTradeObject;

        public UserSellQuantitiesList UserSellQuantitiesList => _userSellQuantitiesList;

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => _tradeExpenseSessions.TradeExpensesSession;

        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get => _selectedTradeExpenseObject;
            set => this.SetProperty(ref _selectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject });
        }

        /// <summary>
        /// Derived on every read; its change notification comes from the dependency registered in
        /// InitializePropertyDependencyTree.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        public IObjectRepository<TradingNoteObject> TradingNotesSession => _tradingNoteListProvider.TradingNotesSession;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get => _selectedTradingNoteObject;
            set => this.SetProperty(ref _selectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject });
        }

        #region UI - Events

        private void SellQuantities_DefaultButtonClick(object aSender, RoutedEventArgs aE)
        {
            // The dialog gets this window's own sell-quantity list, so the quantities chosen there
            // are the ones Save validates and applies.
            DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
        }

        private void CloseTrade_Click(object aSender, RoutedEventArgs e)
        {
            TradeWindowService.SubmitCloseTrade(this);
        }

        private void AddTradeExpenseButton_Click(object aSender, RoutedEventArgs e)
        {
            // Only creates the object in the expense session; nothing in this handler commits it.
            TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void RemoveTradeExpense_Click(object aSender, RoutedEventArgs e)
        {
            // The confirmation is shown only when the selection passes validation, and deletion
            // happens only on a yes answer, because the nested ifs stop at the first failing
            // check.
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
                if (ValidationHelpers.ConfirmYesNo(this))
                    TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }

        private void EditTradingNote_Click(object aSender, RoutedEventArgs aE)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // The edit dialog receives the nested collection for the selected note rather than
                // the note object alone.
                var tradingNoteLink = _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);

                DialogHelper.ShowOwnedDialog(
                    () =>
                        new EditTradingNoteWindow(
                            PortfolioManagerState,
                            tradingNoteLink),
                    this);
            }
        }

        private void AddTradingNote_Click(object aSender, RoutedEventArgs e)
        {
            // A new note is added through the whole note set of this close trade, so no selection
            // is needed here.
            var tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();

            DialogHelper.ShowOwnedDialog(
                () =>
                    new TradingNoteWindow(
                        PortfolioManagerState,
                        tradingNotes),
                this);
        }

        private void RemoveTradingNote_Click(object aSender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
                if (ValidationHelpers.ConfirmYesNo(this))
                    TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }

        private void Cancel_Click(object aSender, RoutedEventArgs e)
        {
            // Answering no leaves the window open with all unsaved edits intact.
            if (DXMessageBox.Show(this, Messages.txtExitNewWindow, Messages.txtCaptionExitNewWindow,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                Close();
        }

        private void Save_Click(object aSender, RoutedEventArgs e)
        {
            // The close-trade validator also gets the user's sell quantities, so those choices are
            // checked together with the trade fields.
            var closeForexTradeObjectValidator =
                new CloseForexTradeObjectValidator(CloseForexTradeObject, UserSellQuantitiesList);
            var tradeExpensesOfExistingTradeValidator =
                new TradeExpenseObjectsValidator(TradeObject);

            // Merging lets the user see the errors of both validators in one message, instead of
            // fixing them one validator at a time.
            var errors = Errors.Merge(
                closeForexTradeObjectValidator.Errors,
                tradeExpensesOfExistingTradeValidator.Errors);


            if (!errors.HasErrors)
            {
                // The sell quantities are written onto the close trade only after validation and
                // before the commit, so the commit includes them.
                CloseTradesRepository.ApplySellQuantities(
                    CloseForexTradeObject,
                    UserSellQuantitiesList);

                // Commits the unit of work from this window's session provider.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            } else
            {
                // On errors nothing is applied or committed, and the window stays open for
                // corrections.
                ValidationHelpers.ShowValidationErrors(this, errors);
            }
        }

        #endregion
    }
}
