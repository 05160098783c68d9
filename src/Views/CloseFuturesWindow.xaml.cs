/*
 * Provides the editing window for an existing futures close trade. The constructor reads the
 * selected close trade from the binding source and builds this window's expense and trading-note
 * sessions, the sell-quantity list and a change log writer over them. It then links
 * property-change notifications and sets a default futures formula before InitializeComponent
 * loads the XAML. Button handlers add or remove expenses and notes through those sessions or open
 * owned dialogs. OK validates the trade and its expenses, refreshes sell quantities, commits the
 * unit of work and closes. The many typed properties expose the same trade under its base types
 * for shared helpers working through the implemented interfaces.
 */
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Views
{
    /// <summary>
    /// Interaction logic for CloseFuturesWindow.xaml
    /// </summary>
    [ViewName("EditCloseFuturesTrade")]
    public sealed partial class CloseFuturesWindow : SessionWindowBase, ICloseFuturesTradeWindow, IMarginTradeWindow, ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of the edited trade; CloseFuturesTradeObject re-reads SelectedItem() from it on
        /// every access rather than caching it.
        /// </summary>
        private readonly IModelObjectSource<CloseTradeBaseObject> _closeFuturesTradeObjectBindingSource;
        private readonly TradeExpenseSessions _tradeExpenseSessions;
        private readonly TradingNoteListProvider _tradingNoteListProvider;
        private readonly ChangeLogWriter<CloseTradeBaseObject> _changeLogWriter;
        private readonly PropertyChangedLinks _propertyChangedLinks;
        private readonly IBusinessModelState _businessModelState;
        private readonly TradeEntryState _userInterfaceState;
        private readonly TradeCurrencyViewModel _currencyState;
        private InstrumentFormulaObject _selectedInstrumentFormulaObject;
        private List<InstrumentFormulaObject> _instrumentFormulaObjects;
        private OutputFieldFormulasList _outputFieldFormulas;
        /// <summary>
        /// Taken once in the constructor from the close trade's FirstOpenFuturesTradeObject, so
        /// later changes to that link are not reflected here.
        /// </summary>
        private readonly OpenFuturesTradeObject _openFuturesTradeObject;
        private readonly UserSellQuantitiesList _userSellQuantitiesList;
        private TradeExpenseObject _selectedTradeExpenseObject;
        private TradingNoteObject _selectedTradingNoteObject;

        public CloseFuturesWindow(ViewContext2 portfolioManagerState, IModelObjectSource<CloseTradeBaseObject> closeFuturesTradeObjectBindingSource) : base(portfolioManagerState, closeFuturesTradeObjectBindingSource.GetUnitOfWorkProvider())
        {
            // Order matters in this constructor: BusinessModelState is read by the
            // UserSellQuantitiesList below, and the binding source must be stored before any
            // CloseFuturesTradeObject access, since that property reads it.
            _businessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());
            // Linked properties are announced through RaisePropertyChanged, which feeds this
            // window's PropertyChanged.
            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            _closeFuturesTradeObjectBindingSource = closeFuturesTradeObjectBindingSource;
            _openFuturesTradeObject = CloseFuturesTradeObject.FirstOpenFuturesTradeObject;
            _userSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState, AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, CloseTradeBaseObject);
            _tradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseFuturesTradeObject);
            _tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseFuturesTradeObject);
            // Needs both the expense and trading-note sessions, so it must come after they are
            // created.
            _changeLogWriter = CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(Session.UserObject, closeFuturesTradeObjectBindingSource, CloseTradeBaseObject, _tradeExpenseSessions.TradeExpensesSession, _tradingNoteListProvider.TradingNotesSession);
            _userInterfaceState = new TradeEntryState();
            _currencyState = new TradeCurrencyViewModel();

            // These links, the default formula and the UI state are set up before
            // InitializeComponent, so the XAML bindings are created against already-initialised
            // values.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(_propertyChangedLinks, this);
            TradeWindowService.LinkSelectedInstrument(_propertyChangedLinks, this);
            TradeWindowService.LinkTradeValues(_propertyChangedLinks, this);

            TradeWindowHelper.SetDefaultFuturesInstrumentFormula(this);
            TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);
            InitializeComponent();
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
        {
            base.InitializePropertyDependencyTree(tree);
            // IsTradeExpenseObjectSelected is computed, so it only gets change notifications
            // through this dependency on SelectedTradeExpenseObject.
            this.AddPropertyDependency(tree, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
        }

        private void UserSellQuantitiesButtonEdit_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog edits the same list instance that ButtonOk_OnClick later validates and
            // applies.
            DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
        }

        private void SubmitCloseTradeButton_OnClick(object sender, RoutedEventArgs e)
        {
            TradeWindowService.SubmitCloseTrade(this);
        }

        private void AddTradingNote_OnClick(object sender, RoutedEventArgs e)
        {
            // The note set is obtained here and handed to the dialog, so notes it adds go into
            // this window's trading-note session.
            var tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void AddNewTradeExpenseObject_OnClick(object sender, RoutedEventArgs e)
        {
            // Adds a new empty expense to the expenses session; it does not change the current
            // selection.
            _tradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void RemoveTradeExpenseObject_OnClick(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so the Yes/No prompt appears only when an expense is validly
            // selected; nothing is deleted unless both return true.
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                _tradeExpenseSessions.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
            }
        }

        private void RemoveTradingNoteButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                _tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
            }
        }

        private void ExpandTradingNoteButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // Passes the nested note collection for the selected note, not the note itself, to
                // the edit dialog.
                var tradingNoteLink = _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer closes the window; any other result leaves it open with edits
            // intact.
            if (DXMessageBox.Show(this, StringResolver.GetString(-997615468), StringResolver.GetString(-997615272), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Close();
            }
        }

        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Both validators run in full before any check, and their errors are merged so the
            // user sees all problems at once.
            var closeFuturesTradeObjectValidator = new CloseFuturesTradeObjectValidator(CloseFuturesTradeObject, UserSellQuantitiesList);
            var tradeExpensesValidator = new TradeExpenseObjectsValidator(TradeObject);

            var errors = Errors.Merge(closeFuturesTradeObjectValidator.Errors, tradeExpensesValidator.Errors);

            if (!errors.HasErrors)
            {
                // Sell quantities are refreshed from the user's list before CommitChanges, then
                // the window closes only on the error-free path.
                CloseTradesRepository.RefreshSellQuantities(CloseFuturesTradeObject, UserSellQuantitiesList);

                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, errors);
            }
        }

        #region Property

        /// <summary>
        /// Lets interface consumers reach this window as a SessionWindowBase.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => _businessModelState;

        public TradeEntryState UserInterfaceState => _userInterfaceState;

        public TradeCurrencyViewModel CurrencyState => _currencyState;

        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        /// <summary>
        /// The ValueHolder is built from the getter before the field is assigned, so it carries the
        /// previous selection, not the new value.
        /// </summary>
        public InstrumentFormulaObject SelectedInstrumentFormulaObject { get => _selectedInstrumentFormulaObject; set => this.SetProperty(ref _selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new ValueHolder<InstrumentFormulaObject>(SelectedInstrumentFormulaObject)); }

        /// <summary>
        /// Lazily queried on first access and cached; later reads never re-query futures formulas
        /// from the unit of work.
        /// </summary>
        public List<InstrumentFormulaObject> InstrumentFormulaObjects => _instrumentFormulaObjects ?? (_instrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Futures)));

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get => _outputFieldFormulas;
            set => this.SetProperty(ref _outputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new ValueHolder<OutputFieldFormulasList>(OutputFieldFormulas));
        }

        /// <summary>
        /// Hard cast: if the binding source's selected item is not a CloseFuturesTradeObject this
        /// throws InvalidCastException, and so do all properties built on it.
        /// </summary>
        public CloseFuturesTradeObject CloseFuturesTradeObject => (CloseFuturesTradeObject)_closeFuturesTradeObjectBindingSource.SelectedItem();

        /// <summary>
        /// This and the next two properties return the same object typed as its base classes, for
        /// the margin, close and generic trade interfaces.
        /// </summary>
        public CloseMarginTradeBaseObject CloseMarginTradeBaseObject => CloseFuturesTradeObject;

        public CloseTradeBaseObject CloseTradeBaseObject => CloseFuturesTradeObject;

        public ITradeObject TradeObject => CloseFuturesTradeObject;

        /// <summary>
        /// The open-side properties below all return the single object captured in the constructor.
        /// </summary>
        public OpenFuturesTradeObject OpenFuturesTradeObject => _openFuturesTradeObject;

        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => OpenFuturesTradeObject;

        public OpenTradeBaseObject OpenTradeBaseObject => OpenFuturesTradeObject;

        public UserSellQuantitiesList UserSellQuantitiesList => _userSellQuantitiesList;

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession { get => _tradeExpenseSessions.TradeExpensesSession; }

        /// <summary>
        /// TradeExpenseSelection wraps the old selection, since the getter runs before assignment.
        /// </summary>
        public TradeExpenseObject SelectedTradeExpenseObject { get => _selectedTradeExpenseObject; set => this.SetProperty(ref _selectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new TradeExpenseSelection<TradeExpenseObject>(SelectedTradeExpenseObject)); }
        /// <summary>
        /// Recomputed on each read; null means no expense is selected.
        /// </summary>
        public bool IsTradeExpenseObjectSelected { get => SelectedTradeExpenseObject != null; }

        public IObjectRepository<TradingNoteObject> TradingNotesSession { get => _tradingNoteListProvider.TradingNotesSession; }

        /// <summary>
        /// Same pattern as the expense selection: TradingNoteSelection receives the previously
        /// selected note.
        /// </summary>
        public TradingNoteObject SelectedTradingNoteObject { get => _selectedTradingNoteObject; set => this.SetProperty(ref _selectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new TradingNoteSelection<TradingNoteObject>(SelectedTradingNoteObject)); }

        #endregion Property
    }
}
