/*
 * A WPF window for editing the close share trade that its model source has selected, with grids
 * for the trade's expenses and trading notes. The constructor builds the sell quantity list, the
 * expense and note sessions and a change log writer around that trade, then links property change
 * notifications and sets default state. Shared trade-window helpers and bindings reach all of this
 * through the ITradeWindow properties. Expense and note deletes need a valid selection and a
 * yes/no confirmation. Ok validates the trade and its expenses together, refreshes sell
 * quantities, commits the unit of work and closes, or else shows the merged errors.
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
    [ViewName("EditCloseShareTrade")]
    public sealed partial class CloseShareTradeWindow : SessionWindowBase, ITradeEntryView, ICloseTradeWindow, ITradeWindow
    {
        /// <summary>
        /// Read on every access of CloseShareTradeObject, so the window always follows the source's
        /// current selection.
        /// </summary>
        private readonly IModelObjectSource<CloseTradeBaseObject> mCloseTradeSource;
        private readonly TradeExpenseSessions mTradeExpensesSessionManager;
        private readonly TradingNoteListProvider mTradingNotesSessionManager;
        private readonly ChangeLogWriter<CloseTradeBaseObject> mChangeLogWriter;
        private readonly PropertyChangedLinks mPropertyChangedLinks;
        private readonly IBusinessModelState mBusinessModelState;
        private readonly TradeEntryState mUserInterfaceState;
        private readonly TradeCurrencyViewModel mCurrencyState;

        /// <summary>
        /// Backing fields for properties that raise change notifications through SetProperty.
        /// </summary>
        private InstrumentFormulaObject mSelectedInstrumentFormulaObject;
        /// <summary>
        /// Stays null until InstrumentFormulaObjects is first read, then holds the cached query
        /// result.
        /// </summary>
        private List<InstrumentFormulaObject> mInstrumentFormulaObjectCollection;
        private OutputFieldFormulasList mOutputFieldFormulasList;

        /// <summary>
        /// Captured once in the constructor, so a later change to the close trade's first open
        /// trade is not seen here.
        /// </summary>
        private readonly OpenShareTradeObject mOpenShareTradeObject;
        /// <summary>
        /// The same instance is shown in the sell quantities dialog, validated in Ok and written
        /// back before commit.
        /// </summary>
        private readonly UserSellQuantitiesList mUserSellQuantitiesList;

        private TradeExpenseObject mSelectedTradeExpenseObject;
        private TradingNoteObject mSelectedTradingNoteObject;

        /// <summary>
        /// The base window gets its unit-of-work provider from the same source that supplies the
        /// close trade.
        /// </summary>
        public CloseShareTradeWindow(ViewContext2 context, IModelObjectSource<CloseTradeBaseObject> closeTradeSource) :
            base(context, closeTradeSource.GetUnitOfWorkProvider())
        {
            // Assigned before the sell quantity list is built, because that list reads it through
            // BusinessModelState.
            mBusinessModelState = new BusinessModelContext(context, Session.GetSessionProvider());
            // Must exist before the Link calls below register handlers on it.
            mPropertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);

            mCloseTradeSource = closeTradeSource;
            // CloseShareTradeObject reads mCloseTradeSource, so the assignment above must come
            // first.
            mOpenShareTradeObject = CloseShareTradeObject.FirstOpenShareTradeObject;
            // The assignment strategy comes from user settings and is fixed for this window's
            // lifetime.
            mUserSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState, AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, CloseTradeBaseObject);
            mTradeExpensesSessionManager = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseShareTradeObject);
            mTradingNotesSessionManager = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseShareTradeObject);
            // Needs both the expense and note sessions, so their managers must be built first.
            mChangeLogWriter = CloseTradesRepository.CreateChangeLogWriter(Session.UserObject, closeTradeSource,
                CloseTradeBaseObject, mTradeExpensesSessionManager.TradeExpensesSession, mTradingNotesSessionManager.TradingNotesSession);
            mUserInterfaceState = new TradeEntryState();
            mCurrencyState = new TradeCurrencyViewModel();

            // Reads CurrencyState, which is only non-null after mCurrencyState is assigned.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);

            TradeWindowHelper.LinkTradeWindowProperties(mPropertyChangedLinks, this);
            TradeWindowService.LinkSelectedInstrument(mPropertyChangedLinks, this);
            TradeWindowService.LinkTradeValues(mPropertyChangedLinks, this);

            TradeWindowHelper.SetDefaultShareInstrumentFormula(this);
            // Derives UI state from the currency state just updated, so this step follows it.
            TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);
            // Runs last so bindings find every field already set.
            InitializeComponent();
        }

        /// <summary>
        /// IsTradeExpenseObjectSelected has no setter, so this dependency is what notifies bindings
        /// when the expense selection changes.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyNameDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyNameDependencyTree);
            this.AddPropertyDependency(propertyNameDependencyTree,
                () => IsTradeExpenseObjectSelected,
                () => SelectedTradeExpenseObject);
        }


        #region CloseShareTradeControl

        private void InstrumentButtonEdit_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog edits the same list that Ok later validates and applies.
            DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
        }

        private void SubmitCloseTradeButton_OnClick(object sender, RoutedEventArgs e)
        {
            TradeWindowService.SubmitCloseTrade(this);
        }

        #endregion

        #region TradeExpenseControl

        private void TradeExpensesCreate_OnClick(object sender, RoutedEventArgs e)
        {
            // Adds a blank expense to the session with no validation; errors surface only when Ok
            // runs the expense validator.
            mTradeExpensesSessionManager.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void TradeExpensesDelete_OnClick(object sender, RoutedEventArgs e)
        {
            // The nested ifs delete only when the selection validates and the user answers yes.
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
                if (ValidationHelpers.ConfirmYesNo(this))
                    mTradeExpensesSessionManager.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }

        #endregion

        #region TradingNoteControl

        private void TradingNoteCreate_OnClick(object sender, RoutedEventArgs e)
        {
            // The new-note dialog receives the manager's note set, so a note created there lands
            // in this window's note session.
            var tradingNotes = mTradingNotesSessionManager.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void TradingNoteOpen_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // The edit dialog works on a collection built around the selected note, not on the
                // session directly.
                var noteSelection = mTradingNotesSessionManager.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, noteSelection), this);
            }
        }

        private void TradingNoteDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
                if (ValidationHelpers.ConfirmYesNo(this))
                    mTradingNotesSessionManager.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }

        #endregion

        #region ITradeWindow

        /// <summary>
        /// Exposes the window as SessionWindowBase for helpers that take an ITradeWindow.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => mBusinessModelState;

        public TradeEntryState UserInterfaceState => mUserInterfaceState;
        public TradeCurrencyViewModel CurrencyState => mCurrencyState;
        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;
        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get { return mSelectedInstrumentFormulaObject; }
            set { this.SetProperty(ref mSelectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject }); }
        }
        /// <summary>
        /// Queried once from the current unit of work for share instruments; every later read
        /// returns the same list.
        /// </summary>
        public List<InstrumentFormulaObject> InstrumentFormulaObjects => mInstrumentFormulaObjectCollection ?? (mInstrumentFormulaObjectCollection =
            CollectionExtensions.AsReusable(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Share)));

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get { return mOutputFieldFormulasList; }
            set { this.SetProperty(ref mOutputFieldFormulasList, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas }); }
        }

        /// <summary>
        /// The explicit cast throws if the source's selected item is not a CloseShareTradeObject.
        /// </summary>
        public CloseShareTradeObject CloseShareTradeObject => (CloseShareTradeObject) mCloseTradeSource.SelectedItem();
        public CloseTradeBaseObject CloseTradeBaseObject => CloseShareTradeObject;
        public OpenShareTradeObject OpenShareTradeObject => mOpenShareTradeObject;
        public OpenTradeBaseObject OpenTradeBaseObject => OpenShareTradeObject;
        public ITradeObject TradeObject => CloseShareTradeObject;

        public UserSellQuantitiesList UserSellQuantitiesList => mUserSellQuantitiesList;

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => mTradeExpensesSessionManager.TradeExpensesSession;

        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get { return mSelectedTradeExpenseObject; }
            set
            {
                this.SetProperty(ref mSelectedTradeExpenseObject, value,
                    () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject });
            }
        }

        /// <summary>
        /// Computed on each read; its change notification comes from the dependency added in
        /// InitializePropertyDependencyTree.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        public IObjectRepository<TradingNoteObject> TradingNotesSession => mTradingNotesSessionManager.TradingNotesSession;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get { return mSelectedTradingNoteObject; }
            set
            {
                this.SetProperty(ref mSelectedTradingNoteObject, value,
                    () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject });
            }
        }

        #endregion

        #region Footer

        private void CloseWindow_OnClick(object sender, RoutedEventArgs e)
        {
            // Yes closes without committing; No keeps the window and its unsaved edits open.
            if (DXMessageBox.Show(this, "Close the Window?", "Do not save", MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                Close();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            // Both validators look at the current in-memory state, and merging their errors lets
            // the user see every problem at once.
            var closeShareTradeObjectValidator =
                new CloseShareTradeObjectValidator(CloseShareTradeObject, UserSellQuantitiesList);
            var tradeExpenseObjectsValidator = new TradeExpenseObjectsValidator(TradeObject);

            var errors = Errors.Merge(closeShareTradeObjectValidator.Errors, tradeExpenseObjectsValidator.Errors);

            if (!errors.HasErrors)
            {
                // Sell quantities are written onto the close trade before the commit, so the
                // commit persists them.
                CloseTradesRepository.RefreshSellQuantities(CloseShareTradeObject, UserSellQuantitiesList);

                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
                // Returning here skips the error display below.
                return;
            }

            // Reached only when either validator reported errors; the window stays open and
            // nothing is committed.
            ValidationHelpers.ShowValidationErrors(this, errors);
        }

        #endregion
    }
}
