/*
 * Lets the user close an open futures position. The constructor builds a new close trade from the
 * given open trade, then builds the sell-quantity list, the expense and trading-note sessions, a
 * change-log writer and property-change links around it, and only then loads the XAML. Button
 * handlers edit expenses and notes through their sessions or open owned dialogs. Saving validates
 * the close trade and its expenses, applies the sell quantities, commits the session's unit of
 * work and closes the window. The properties return the one close trade, and the one open trade,
 * under several base types, so shared helpers can reach them through the window's interfaces.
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

namespace Views {

    [ViewName("NewCloseFuturesTrade")]
    public sealed partial class CloseFuturesTradeWindow : SessionWindowBase, ICloseFuturesTradeWindow, IMarginTradeWindow,
        ICloseTradeWindow, ITradeWindow {

        #region Fields

        private readonly IObjectRepository<CloseTradeBaseObject> _closeTradeRepository;
        private readonly TradeExpenseSessions _tradeExpenseSessions;
        private readonly TradingNoteListProvider _tradingNoteListProvider;
        private readonly ChangeLogWriter<CloseTradeBaseObject> _closeTradeChangeLog;
        private readonly PropertyChangedLinks _propertyChangedLinks;
        private readonly IBusinessModelState _businessModelState;
        private readonly TradeEntryState _userInterfaceState;
        private readonly TradeCurrencyViewModel _currencyState;
        /// <summary>
        /// Backing field for SelectedInstrumentFormulaObject; change notifications are raised only
        /// when it is written through the property setter.
        /// </summary>
        private InstrumentFormulaObject _instrumentFormulaObject;
        /// <summary>
        /// Stays null until InstrumentFormulaObjects is first read, which loads and caches it.
        /// </summary>
        private List<InstrumentFormulaObject> _instrumentFormulaObjects;
        private OutputFieldFormulasList _outputFieldFormulas;
        /// <summary>
        /// Created once in the constructor; every close-trade property below returns this same
        /// instance.
        /// </summary>
        private readonly CloseFuturesTradeObject _closeFuturesTradeObject;
        private readonly OpenFuturesTradeObject _openFuturesTradeObject;
        private readonly UserSellQuantitiesList _userSellQuantitiesList;
        private TradeExpenseObject _selectedTradeExpenseObject;
        private TradingNoteObject _selectedTradingNoteObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialization order matters because later steps read properties that return fields set
        /// by earlier steps.
        /// </summary>
        public CloseFuturesTradeWindow(ViewContext2 portfolioManagerState,
            IObjectRepository<CloseTradeBaseObject> closeTradeRepository, OpenFuturesTradeObject openFuturesTradeObject)
            : base(portfolioManagerState, closeTradeRepository.GetUnitOfWorkProvider()) {
            // Must be assigned before the sell-quantity list is built, because BusinessModelState
            // returns this field and would otherwise pass null.
            _businessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());
            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);

            this._closeTradeRepository = closeTradeRepository;
            this._openFuturesTradeObject = openFuturesTradeObject;
            // Must come before the expense and note sessions, because they are given
            // CloseTradeBaseObject, which returns this field.
            _closeFuturesTradeObject =
                CloseTradesRepository.CreateCloseFuturesTrade(closeTradeRepository, openFuturesTradeObject);
            _userSellQuantitiesList =
                new UserSellQuantitiesList(
                    BusinessModelState, // BusinessModelState
                    AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, // Exit Strategy
                    openFuturesTradeObject);
            // Both sessions are tied to the new close trade through CloseTradeBaseObject.
            this._tradeExpenseSessions = new TradeExpenseSessions(
                Session.GetSessionProvider(), false, CloseTradeBaseObject);
            this._tradingNoteListProvider = new TradingNoteListProvider(
                Session.GetSessionProvider(), false, CloseTradeBaseObject);

            // Takes both sessions, so it can only be created after they exist.
            _closeTradeChangeLog = CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(Session.UserObject,
                closeTradeRepository, CloseTradeBaseObject,
                this._tradeExpenseSessions.TradeExpensesSession,
                this._tradingNoteListProvider.TradingNotesSession);

            _userInterfaceState = new TradeEntryState();
            _currencyState = new TradeCurrencyViewModel();

            // Reads CurrencyState, so it must follow the assignment of _currencyState just above;
            // TradeObject here is the close trade.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            // These links hook up property-change propagation between this window's properties.
            // They are set before the component loads.
            TradeWindowHelper.LinkTradeWindowProperties(_propertyChangedLinks, this);
            TradeWindowService.LinkSelectedInstrument(_propertyChangedLinks, this);
            TradeWindowService.LinkTradeValues(_propertyChangedLinks, this);
            TradeWindowHelper.SetDefaultFuturesInstrumentFormula(this);

            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Base dependencies are kept first; the extra entry makes a change to
        /// SelectedTradeExpenseObject also notify IsTradeExpenseObjectSelected, which is computed
        /// from it.
        /// </summary>
        public override void InitializePropertyDependencyTree(
            PropertyDependencyTree<string, string> propertyDependencyDictionary) {
            base.InitializePropertyDependencyTree(propertyDependencyDictionary);
            this.AddPropertyDependency(propertyDependencyDictionary,
                () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
        }

        /// <summary>
        /// The dialog gets the same UserSellQuantitiesList instance that SaveButton_OnClick
        /// validates and applies, so edits made there feed into the save.
        /// </summary>
        private void ReferenceInstrumentButtonEdit_OnDefaultButtonClick(object sender, RoutedEventArgs e) {
            DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
        }

        private void SubmitCloseTradeButton_OnClick(object sender, RoutedEventArgs e) {
            // Submission is delegated to the shared service, which works on this window through
            // its interfaces.
            TradeWindowService.SubmitCloseTrade(this);
        }

        private void AddExpenseButton_OnClick(object sender, RoutedEventArgs e) {
            // Creates a new expense in the session bound to this close trade. Which row gets
            // selected afterwards is left to the bound UI.
            _tradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void RemoveExpenseButton_OnClick(object sender, RoutedEventArgs e) {
            // Two guards in order, validate the selection and then ask for confirmation; either
            // one can stop the delete.
            if (!ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject)) return;
            if (!ValidationHelpers.ConfirmYesNo(this)) return;
            _tradeExpenseSessions.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }

        private void LinkTradingNoteButton_OnClick(object sender, RoutedEventArgs e) {
            // The note dialog works on the note set from the provider tied to this close trade.
            IModelHolder<TradingNoteObject> tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void EditTradingNoteButton_OnClick(object sender, RoutedEventArgs e) {
            // Editing needs a selected note; the dialog gets the nested collection for that note
            // rather than the whole set.
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject)) return;
            IModelCollection<TradingNoteObject, TradingNoteObject> tradingNoteLink =
                _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
            DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
        }

        private void RemoveTradingNoteButton_OnClick(object sender, RoutedEventArgs e) {
            // Same guard order as expense removal: a valid selection first, then a yes/no
            // confirmation.
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject)) return;
            if (!ValidationHelpers.ConfirmYesNo(this)) return;
            _tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e) {
            // The window closes only on Yes; nothing is committed on this path.
            if (DXMessageBox.Show(this, StringResolver.GetString(-997615468), StringResolver.GetString(-997615272),
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
                Close();
            }
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e) {
            // Both validators run before anything is written, and the sell-quantity list is
            // validated together with the close trade.
            CloseFuturesTradeObjectValidator closeFuturesTradeObjectValidator =
                new CloseFuturesTradeObjectValidator(CloseFuturesTradeObject, UserSellQuantitiesList);
            TradeExpenseObjectsValidator tradeExpenseObjectsValidator =
                new TradeExpenseObjectsValidator(TradeObject);

            // Merging both error sets lets a single dialog show every problem at once instead of
            // stopping at the first validator.
            Errors errors = Errors.Merge(new IReadOnlyErrors[] {
                closeFuturesTradeObjectValidator.Errors, tradeExpenseObjectsValidator.Errors });

            if (!errors.HasErrors) {
                // Sell quantities are applied only after validation passes, and before the commit,
                // so the commit includes them.
                CloseTradesRepository.ApplySellQuantities(CloseFuturesTradeObject, UserSellQuantitiesList);

                // Commits the session's unit of work, then closes the window; on errors the window
                // stays open for correction.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            } else {
                ValidationHelpers.ShowValidationErrors(this, errors);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gives helpers that work through the window's interfaces access to the window itself as a
        /// SessionWindowBase.
        /// </summary>
        public SessionWindowBase This {
            get { return this; }
        }

        public IBusinessModelState BusinessModelState {
            get { return _businessModelState; }
        }

        public TradeEntryState UserInterfaceState {
            get { return _userInterfaceState; }
        }

        public TradeCurrencyViewModel CurrencyState {
            get { return _currencyState; }
        }

        /// <summary>
        /// Read from the session on each access; nothing is cached here.
        /// </summary>
        public SortableBindingList<AccountObject> ActiveAccountObjects {
            get {
                return Session.GetAccountListModel().ActiveAccountObjects;
            }
        }

        public SortableBindingList<CurrencyObject> CurrencyObjects {
            get {
                return Session.GetCurrencySource()
                    .GetCurrencyHolder().DatabaseModelObjectCollection;
            }
        }

        public InstrumentFormulaObject SelectedInstrumentFormulaObject {
            get { return _instrumentFormulaObject; }
            set {
                // Goes through SetProperty, which raises change notifications for bindings and
                // linked properties.
                SetProperty(ref this._instrumentFormulaObject, value,
                    () => this.GetPropertyName(() => SelectedInstrumentFormulaObject),
                    new { SelectedInstrumentFormulaObject });
            }
        }

        public List<InstrumentFormulaObject> InstrumentFormulaObjects {
            get {
                if (_instrumentFormulaObjects == null) {
                    // The query runs only on the first read. Later reads return the same cached
                    // list for as long as the window lives, so formulas added later do not show
                    // up.
                    _instrumentFormulaObjects =
                        CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(
                            Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Futures));
                }
                return _instrumentFormulaObjects;
            }
        }

        public OutputFieldFormulasList OutputFieldFormulas {
            get { return _outputFieldFormulas; }
            set {
                SetProperty(ref this._outputFieldFormulas, value,
                    () => this.GetPropertyName(() => OutputFieldFormulas),
                    new { OutputFieldFormulas });
            }
        }

        /// <summary>
        /// The same close trade is also exposed as CloseMarginTradeBaseObject, CloseTradeBaseObject
        /// and TradeObject, so all of these refer to one object.
        /// </summary>
        public CloseFuturesTradeObject CloseFuturesTradeObject {
            get { return _closeFuturesTradeObject; }
        }

        public CloseMarginTradeBaseObject CloseMarginTradeBaseObject {
            get { return CloseFuturesTradeObject; }
        }

        public CloseTradeBaseObject CloseTradeBaseObject {
            get { return CloseFuturesTradeObject; }
        }

        public ITradeObject TradeObject {
            get { return CloseFuturesTradeObject; }
        }

        /// <summary>
        /// The open trade passed to the constructor, also exposed through its margin and base
        /// types.
        /// </summary>
        public OpenFuturesTradeObject OpenFuturesTradeObject {
            get { return _openFuturesTradeObject; }
        }

        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject {
            get { return OpenFuturesTradeObject; }
        }

        public OpenTradeBaseObject OpenTradeBaseObject {
            get { return OpenFuturesTradeObject; }
        }

        public UserSellQuantitiesList UserSellQuantitiesList {
            get { return _userSellQuantitiesList; }
        }

        /// <summary>
        /// The expense session built in the constructor for this close trade.
        /// </summary>
        public IObjectRepository<TradeExpenseObject> TradeExpensesSession {
            get { return _tradeExpenseSessions.TradeExpensesSession; }
        }

        public TradeExpenseObject SelectedTradeExpenseObject {
            get { return _selectedTradeExpenseObject; }
            set {
                SetProperty(ref this._selectedTradeExpenseObject, value,
                    () => this.GetPropertyName(() => SelectedTradeExpenseObject),
                    new { SelectedTradeExpenseObject });
            }
        }

        /// <summary>
        /// This value has no setter; its notifications come from the dependency registered in
        /// InitializePropertyDependencyTree.
        /// </summary>
        public bool IsTradeExpenseObjectSelected {
            get { return this.SelectedTradeExpenseObject != null; }
        }

        /// <summary>
        /// The note session created in the constructor for the close trade; removal deletes from
        /// here.
        /// </summary>
        public IObjectRepository<TradingNoteObject> TradingNotesSession {
            get { return _tradingNoteListProvider.TradingNotesSession; }
        }

        public TradingNoteObject SelectedTradingNoteObject {
            get { return _selectedTradingNoteObject; }
            set {
                SetProperty(ref this._selectedTradingNoteObject, value,
                    () => this.GetPropertyName(() => SelectedTradingNoteObject),
                    new { SelectedTradingNoteObject });
            }
        }

        #endregion
    }

}
