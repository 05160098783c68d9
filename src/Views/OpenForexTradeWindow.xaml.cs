/*
 * A DevExpress WPF window for editing the open forex trade that is the currently selected item of
 * the model source passed to the constructor. The constructor builds the expense, note and
 * change-log helpers on that source's session, then registers property-change links through
 * several helper classes before the XAML is loaded. Button handlers add and remove expenses and
 * notes in session repositories, and the only commit happens on save, and only once the merged
 * trade and expense validation has no errors. Cancel asks for confirmation and closes without
 * committing.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Views
{
    [ViewName("EditOpenForexTrade")]
    public sealed partial class OpenForexTradeWindow : SessionWindowBase, IOpenForexTradeWindow, IOpenTradeWindow2
    {
        #region Def

        /// <summary>
        /// The source of the trade being edited: every object property below reads SelectedItem()
        /// from it on each access rather than keeping a copy.
        /// </summary>
        private readonly IModelObjectSource<OpenTradeBaseObject> m_OpenTradeBaseObjectSessionSearchable;
        /// <summary>
        /// Gives the expense repository, built on this window's session provider for the selected
        /// trade.
        /// </summary>
        private readonly TradeExpenseSessions m_TradeExpensesSession;

        private readonly TradingNoteListProvider m_TradingNotesSession;
        /// <summary>
        /// Built from the current user, the trade source, the selected trade and both the expense
        /// and note repositories.
        /// </summary>
        private readonly ChangeLogWriter<OpenTradeBaseObject> m_ChangeLogWriter;

        /// <summary>
        /// Created with RaisePropertyChanged as its callback, and passed to every Link call in the
        /// constructor.
        /// </summary>
        private readonly PropertyChangedLinks m_PropertyChangedLinks;
        private readonly IBusinessModelState m_BusinessModelState;
        private readonly TradeEntryState m_UserInterfaceState;
        private readonly TradeCurrencyViewModel m_CurrencyState;

        /// <summary>
        /// Stays null until set; the property getter then falls back to the session's currency pair
        /// collection.
        /// </summary>
        private TickerCollection<CurrencyPairTickerObject, TickerBaseObject> m_CurrencyPairTickerAsTickerController;
        private OutputFieldFormulasList m_OutputFieldFormulas;
        private MarketObject m_SelectedMarketObject;
        private InstrumentFormulaObject m_SelectedInstrumentFormulaObject;
        /// <summary>
        /// Filled lazily by InstrumentFormulaObjects on first read.
        /// </summary>
        private List<InstrumentFormulaObject> m_InstrumentFormulaObjects;
        private TradeExpenseObject m_SelectedTradeExpenseObject;
        private TradingNoteObject m_SelectedTradingNoteObject;

        #endregion Def

        #region Constructor

        /// <summary>
        /// Order matters here: the links object must exist before the Link calls, and both
        /// repositories must exist before the change-log writer that receives them.
        /// </summary>
        public OpenForexTradeWindow(ViewContext2 portfolioManagerState, IModelObjectSource<OpenTradeBaseObject> openTradeBaseObjectSessionSearchable)
            : base(portfolioManagerState, openTradeBaseObjectSessionSearchable.GetUnitOfWorkProvider())
        {
            m_BusinessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());

            m_PropertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);

            m_OpenTradeBaseObjectSessionSearchable = openTradeBaseObjectSessionSearchable;

            m_TradeExpensesSession = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenForexTradeObject);

            m_TradingNotesSession = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenForexTradeObject);

            m_ChangeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, openTradeBaseObjectSessionSearchable, openTradeBaseObjectSessionSearchable.SelectedItem(), m_TradeExpensesSession.TradeExpensesSession, m_TradingNotesSession.TradingNotesSession);

            // Both state objects are assigned before UpdateTradeCurrencyState reads CurrencyState
            // and UpdateUserInterfaceState reads both.
            m_UserInterfaceState = new TradeEntryState();
            m_CurrencyState = new TradeCurrencyViewModel();
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkInstrumentAndTicker(m_PropertyChangedLinks, this);
            ForexTradeHelper.LinkSelectedMarketObject(m_PropertyChangedLinks, this);
            OpenTradeQuantityLinker2.Link(m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkOpenTradeFields(m_PropertyChangedLinks, this);
            OpenMarginTradeLinker.LinkOpenMarginTrade(m_PropertyChangedLinks, this);
            ForexTradeHelper.LinkLotSize(m_PropertyChangedLinks, this);
            TradeWindowHelper.SetDefaultForexInstrumentFormula(this);

            // Assigned through the property setter, after the links above are registered, from the
            // market of the trade's ticker.
            SelectedMarketObject = OpenForexTradeObject.TickerBaseObject.MarketObject;
            TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);
            // The XAML is loaded last, so its bindings find the state and links already built.
            InitializeComponent();
        }

        /// <summary>
        /// IsTradeExpenseObjectSelected and TickerBaseObjects are computed, getter-only properties,
        /// so their change must be tied to the properties they are derived from.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> linker)
        {
            base.InitializePropertyDependencyTree(linker);
            this.AddPropertyDependency(linker, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
            this.AddPropertyDependency(linker, () => TickerBaseObjects, () => CurrencyPairTickerAsTickerController);
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Called when the ticker editor processes a new value; the event args are passed on for
        /// the confirmation.
        /// </summary>
        private void OnTickerProcessNewValue(DependencyObject sender, ProcessNewValueEventArgs e)
        {
            ForexTradeHelper.ConfirmTickerChange(this, e);
        }

        private void OnSaveTradeIfValidClick(object sender, RoutedEventArgs e)
        {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        private void OnAddTradeExpenseClick(object sender, RoutedEventArgs e)
        {
            // Adds a new expense object to the expense repository; nothing is validated at this
            // point.
            m_TradeExpensesSession.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        /// <summary>
        /// Deletion needs both checks to pass: a valid selected expense, then a Yes answer.
        /// </summary>
        private void OnRemoveTradeExpenseClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                {
                    m_TradeExpensesSession.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
                }
            }
        }

        private void OnAddTradeNoteClick(object sender, RoutedEventArgs e)
        {
            // The note set is taken before the dialog opens and handed to the new note window,
            // which is shown as owned by this window.
            var tradingNotes = m_TradingNotesSession.GetTradingNoteObjectSet();

            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void OnEditTradeNoteClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // The nested collection for the selected note is what the edit dialog works on.
                var tradingNoteLink = m_TradingNotesSession.GetNestedTradingNoteCollection(SelectedTradingNoteObject);

                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        /// <summary>
        /// Same two gates as expense removal: a valid selected note, then a Yes answer.
        /// </summary>
        private void OnDeleteTradeNoteClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                {
                    m_TradingNotesSession.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
                }
            }
        }

        /// <summary>
        /// Closing here commits nothing, so pending changes in the unit of work are not saved by
        /// this path.
        /// </summary>
        private void OnOpenTradeCancelClick(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show((FrameworkElement)this, "Do you want to close the window and cancel the action?", "Close Window Action", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }

        private void OnOpenTradeSaveClick(object sender, RoutedEventArgs e)
        {
            // One validator checks the forex trade, the other the expenses of the same trade;
            // their errors are merged so all are reported together.
            var forexValidator = new OpenForexTradeObjectValidator(OpenForexTradeObject);
            var expenseValidator = new TradeExpenseObjectsValidator(TradeObject);

            var validators = Errors.Merge(forexValidator.Errors, expenseValidator.Errors);

            if (!validators.HasErrors)
            {
                // If CommitChanges throws, Close is not reached and the window stays open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
            else
            {
                // On any error, nothing is committed and the merged errors are shown instead.
                ValidationHelpers.ShowValidationErrors(this, (IReadOnlyErrors)validators);
            }
        }

        #endregion Events

        #region Properties

        #region Window

        /// <summary>
        /// Exposes the window itself as its base type.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => m_BusinessModelState;

        public TradeEntryState UserInterfaceState => m_UserInterfaceState;

        public TradeCurrencyViewModel CurrencyState => m_CurrencyState;

        #endregion Window

        #region RelatedObject

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;

        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        #endregion RelatedObject

        #region Currency

        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().FxMarketObjects;

        public TickerCollection<CurrencyPairTickerObject, TickerBaseObject> CurrencyPairTickerAsTickerController
        {
            // The getter does not store the fallback, so while the field is null each read asks
            // the session again.
            get => m_CurrencyPairTickerAsTickerController ?? Session.GetCurrencyPairBaseCollection();
            set => this.SetProperty(ref m_CurrencyPairTickerAsTickerController, value, () => this.GetPropertyName(() => CurrencyPairTickerAsTickerController), new { CurrencyPairTickerAsTickerController });
        }

        /// <summary>
        /// Re-read from the controller on every access, so it follows whatever
        /// CurrencyPairTickerAsTickerController currently returns.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects => CurrencyPairTickerAsTickerController.GetTickers().DatabaseModelObjectCollection;

        #endregion Currency

        #region Time

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        #endregion Time

        #region Collection

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        #endregion Collection

        #region Object

        /// <summary>
        /// The selected item must be an OpenForexTradeObject, otherwise this cast throws
        /// InvalidCastException; the four properties here return that same object typed
        /// differently.
        /// </summary>
        public OpenForexTradeObject OpenForexTradeObject => (OpenForexTradeObject)m_OpenTradeBaseObjectSessionSearchable.SelectedItem();
        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => OpenForexTradeObject;
        public OpenTradeBaseObject OpenTradeBaseObject => m_OpenTradeBaseObjectSessionSearchable.SelectedItem();
        public ITradeObject TradeObject => m_OpenTradeBaseObjectSessionSearchable.SelectedItem();

        #endregion Object

        #region OutputFieldFormulas

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get => m_OutputFieldFormulas;
            set => this.SetProperty(ref m_OutputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas });
        }

        #endregion OutputFieldFormulas

        #region Selected

        public MarketObject SelectedMarketObject
        {
            get => m_SelectedMarketObject;
            set => this.SetProperty(ref m_SelectedMarketObject, value, () => this.GetPropertyName(() => SelectedMarketObject), new { SelectedMarketObject });
        }

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get => m_SelectedInstrumentFormulaObject;
            set => this.SetProperty(ref m_SelectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject });
        }

        /// <summary>
        /// Queried once for the Forex instrument type on the first read, then the cached list is
        /// returned on later reads.
        /// </summary>
        public List<InstrumentFormulaObject> InstrumentFormulaObjects => m_InstrumentFormulaObjects ?? (m_InstrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Forex)));

        #endregion Selected

        #region Expense

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => m_TradeExpensesSession.TradeExpensesSession;

        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get => m_SelectedTradeExpenseObject;
            set => this.SetProperty(ref m_SelectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject });
        }

        /// <summary>
        /// True for any non-null selection; kept in step with SelectedTradeExpenseObject through
        /// the dependency added above.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        #endregion Expense

        #region Other

        /// <summary>
        /// Derived from the open trade's quantities on every read, never stored.
        /// </summary>
        public bool FullEdit => TradeWindowHelper.AreAllOpenTradeQuantitiesClosed(OpenTradeBaseObject);

        /// <summary>
        /// For example 2 quantity objects give true, while 1 or 0 give false.
        /// </summary>
        public bool HasBeenSplit => OpenTradeBaseObject.OpenTradeQuantityObjects.Count > 1;

        #endregion Other

        #region Note

        /// <summary>
        /// The note repository held by the note provider built in the constructor; the delete
        /// handler removes from it.
        /// </summary>
        public IObjectRepository<TradingNoteObject> TradingNotesSession => m_TradingNotesSession.TradingNotesSession;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get => m_SelectedTradingNoteObject;
            set => this.SetProperty(ref m_SelectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject });
        }

        #endregion Note

        #endregion Properties
    }
}
