/*
 * Code-behind for a WPF window that edits a closing forex trade, together with its expenses,
 * trading notes and the user's chosen sell quantities. The constructor resolves the selected close
 * trade from the supplied source and builds helpers that all read it: the sell-quantity list, the
 * expense and note sessions and a change-log writer. It then wires property-change links before
 * the XAML loads. Button handlers change the expense and note sessions directly. The OK handler
 * validates the trade and its expenses, refreshes the sell quantities and commits the unit of work
 * before closing.
 */
using System.Collections.Generic;
using System.ComponentModel;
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
using AccountObject = PortfolioManager.DatabaseModel.AccountObject;

namespace Views
{
    [ViewName("EditCloseForexTrade")]
    public sealed partial class CloseForexWindow : SessionWindowBase, IForexTradeWindow, IMarginTradeWindow, ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of the trade being edited; every trade-typed property below re-reads its selected
        /// item on each access rather than caching it.
        /// </summary>
        private readonly IModelObjectSource<CloseTradeBaseObject> _tradeObject;
        private readonly TradeExpenseSessions _tradeExpenseSessions;
        private readonly TradingNoteListProvider _tradingNoteListProvider;
        private readonly ChangeLogWriter<CloseTradeBaseObject> _changeLogWriter;

        /// <summary>
        /// Forwards linked property changes to RaisePropertyChanged, so derived bindings update
        /// when their sources change.
        /// </summary>
        private readonly PropertyChangedLinks _propertyChangedLinks;

        private readonly IBusinessModelState _businessModelState;
        private readonly TradeEntryState _userInterfaceState;

        public CloseForexWindow(ViewContext2 parent, IModelObjectSource<CloseTradeBaseObject> tradeObject)
            : base(parent, tradeObject.GetUnitOfWorkProvider())
        {
            // Must be assigned before the sell-quantity list is built, because that constructor
            // reads BusinessModelState.
            _businessModelState = new BusinessModelContext(parent, Session.GetSessionProvider());

            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);

            // Must be assigned before the lines below, since CloseForexTradeObject,
            // CloseTradeBaseObject and TradeObject all resolve through this field.
            _tradeObject = tradeObject;
#pragma warning disable 612,618
            // Captured once, so OpenForexTradeObject keeps returning this instance even if the
            // source's selected item later changes.
            _firstOpenForexTradeObject = CloseForexTradeObject.FirstOpenForexTradeObject;
#pragma warning restore 612,618
            _userSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState,
                AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType,
                CloseTradeBaseObject);

            _tradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseForexTradeObject);
            _tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseForexTradeObject);

            // Must run after both providers exist, since it takes their expense and note sessions.
            _changeLogWriter = CloseTradesRepository.CreateChangeLogWriter(
                Session.UserObject,
                tradeObject,
                CloseTradeBaseObject,
                _tradeExpenseSessions.TradeExpensesSession,
                _tradingNoteListProvider.TradingNotesSession);

            _userInterfaceState = new TradeEntryState();

            // Currency state and links are set up before InitializeComponent, so they are already
            // in place when the XAML bindings are created.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);

            TradeWindowHelper.LinkTradeWindowProperties(_propertyChangedLinks, this);
            TradeWindowService.LinkSelectedInstrument(_propertyChangedLinks, this);
            TradeWindowService.LinkTradeValues(_propertyChangedLinks, this);

            TradeWindowHelper.SetDefaultForexInstrumentFormula(this);
            TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);

            InitializeComponent();
        }

        /// <summary>
        /// Extends the base dependency map so that changes to SelectedTradeExpenseObject are tied
        /// to IsTradeExpenseObjectSelected, which is computed and has no setter of its own.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyMap)
        {
            base.InitializePropertyDependencyTree(dependencyMap);

            this.AddPropertyDependency(dependencyMap, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
        }

        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => _businessModelState;

        public TradeEntryState UserInterfaceState => _userInterfaceState;

        public TradeCurrencyViewModel CurrencyState { get; } = new TradeCurrencyViewModel();

        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        private InstrumentFormulaObject _selectedInstrumentFormulaObject;

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get { return _selectedInstrumentFormulaObject; }
            set
            {
                // The ValueHolder argument is evaluated before SetProperty runs, so it carries the
                // previous selection, not the new value.
                this.SetProperty(ref _selectedInstrumentFormulaObject, value,
                    () => this.GetPropertyName(() => SelectedInstrumentFormulaObject),
                    new ValueHolder<InstrumentFormulaObject>(SelectedInstrumentFormulaObject));
            }
        }

        private List<InstrumentFormulaObject> _instrumentFormulaObjects;

        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                // Queried on the first read only and cached after that; forex formulas added later
                // are not listed until a new window is opened.
                return _instrumentFormulaObjects ??
                    (_instrumentFormulaObjects =
                        CollectionExtensions.AsReusable(
                            InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Forex)));
            }
        }

        private OutputFieldFormulasList _outputFieldFormulas;

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get { return _outputFieldFormulas; }
            set
            {
                this.SetProperty(ref _outputFieldFormulas, value,
                    () => this.GetPropertyName(() => OutputFieldFormulas),
                    new ValueHolder<OutputFieldFormulasList>(OutputFieldFormulas));
            }
        }

        /// <summary>
        /// Hard cast on every access; if the source's selected item is not a CloseForexTradeObject,
        /// this throws InvalidCastException.
        /// </summary>
        public CloseForexTradeObject CloseForexTradeObject => (CloseForexTradeObject)_tradeObject.SelectedItem();

        public CloseMarginTradeBaseObject CloseMarginTradeBaseObject => CloseForexTradeObject;

        public CloseTradeBaseObject CloseTradeBaseObject => CloseForexTradeObject;

        public ITradeObject TradeObject => CloseForexTradeObject;

        private readonly OpenForexTradeObject _firstOpenForexTradeObject;

        public OpenForexTradeObject OpenForexTradeObject => _firstOpenForexTradeObject;

        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => OpenForexTradeObject;

        public OpenTradeBaseObject OpenTradeBaseObject => OpenForexTradeObject;

        private readonly UserSellQuantitiesList _userSellQuantitiesList;

        public UserSellQuantitiesList UserSellQuantitiesList => _userSellQuantitiesList;

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => _tradeExpenseSessions.TradeExpensesSession;

        private TradeExpenseObject _selectedTradeExpenseObject;

        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get { return _selectedTradeExpenseObject; }
            set
            {
                // The selection wrapper is built from the getter before assignment, so it holds
                // the old expense, which matches how the other setters pass their previous values.
                this.SetProperty(ref _selectedTradeExpenseObject, value,
                    () => this.GetPropertyName(() => SelectedTradeExpenseObject),
                    new TradeExpenseSelection<TradeExpenseObject>(SelectedTradeExpenseObject));
            }
        }

        /// <summary>
        /// True for any non-null selection; the dependency registered in
        /// InitializePropertyDependencyTree lets bound controls refresh when the selection changes.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        public IObjectRepository<TradingNoteObject> TradingNotesSession => _tradingNoteListProvider.TradingNotesSession;

        private TradingNoteObject _selectedTradingNoteObject;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get { return _selectedTradingNoteObject; }
            set
            {
                // As with the other setters, the wrapper receives the note that was selected
                // before this assignment.
                this.SetProperty(ref _selectedTradingNoteObject, value,
                    () => this.GetPropertyName(() => SelectedTradingNoteObject),
                    new TradingNoteSelection<TradingNoteObject>(SelectedTradingNoteObject));
            }
        }

        private void UserSellQuantitiesButtonEdit_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog receives the same list the OK handler validates and writes back, so edits
            // made in it are seen at commit time.
            DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
        }

        private void OpenInstrumentFormulaWindowButton_OnClick(object sender, RoutedEventArgs e)
        {
            TradeWindowService.SubmitCloseTrade(this);
        }

        private void AddTradeExpenseObjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            var editCloseForexTradeExpenseObject = TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void RemoveTradeExpenseObjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Short-circuit order means the yes/no prompt appears only when a valid expense is
            // selected; a failed check or a "No" leaves the session unchanged.
            if (!ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject) || !ValidationHelpers.ConfirmYesNo(this))
                return;

            TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }

        private void AddTradingNoteObjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The note set is fetched before the dialog is created so the dialog works on this
            // window's note session.
            var tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void EditTradingNoteObjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // Editing goes through the nested collection for the selected note rather than the
                // note object itself.
                var tradingNoteLink = _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        private void RemoveTradingNoteObjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Same validate-then-confirm order as expense removal; the delete targets the
            // provider's note session.
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject) || !ValidationHelpers.ConfirmYesNo(this))
                return;

            _tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }

        private void CancelChangesButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only an explicit Yes closes the window; any other result returns and keeps editing
            // open.
            if (DXMessageBox.Show(this, "Are you sure you want to cancel all your changes?", StringResolver.GetString(-997615272),
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            Close();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The trade validator is given the user's sell quantities, so a mismatch between them
            // and the trade is reported together with the expense errors.
            var closeForexTradeObjectValidator = new CloseForexTradeObjectValidator(CloseForexTradeObject, UserSellQuantitiesList);

            var tradeExpenseObjectsValidator =
                new TradeExpenseObjectsValidator(TradeObject);

            // Both validators' errors are combined, so the user sees every problem at once instead
            // of one validator at a time.
            var errors = Errors.Merge(new IReadOnlyErrors[] { closeForexTradeObjectValidator.Errors, tradeExpenseObjectsValidator.Errors });

            if (!errors.HasErrors)
            {
                // Sell quantities are written to the trade before the commit, so the saved trade
                // reflects the user's assignment.
                CloseTradesRepository.RefreshSellQuantities(CloseForexTradeObject, UserSellQuantitiesList);

                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            }
            else
            {
                // On failure nothing is committed and the window stays open with its pending
                // edits.
                ValidationHelpers.ShowValidationErrors(this, errors);
            }
        }
    }
}
