/*
 * A DevExpress WPF window for entering a new open share margin trade. The constructor creates the
 * trade object in the open-trades repository it is given. It then builds expense and trading-note
 * sessions and a change-log writer around that trade, wires the property-change links and
 * defaults, and only then loads the XAML. The OK and accept buttons run SaveTrade, which validates
 * the trade and its expenses together and commits the unit of work only when there are no errors.
 * Accept then opens a fresh window on the same repository. The properties expose session lookup
 * lists and selections for data binding, and selection changes are announced through SetProperty.
 */
namespace Views
{
    using PortfolioManager.BusinessModel;
    using PortfolioManager.DatabaseModel;
    using PortfolioManager.DatabaseModel.TradingNote;
    using PortfolioManager.UI.Window.Trade.Entry.Common;
    using PortfolioManager.Util.PropertyChangedLinker;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    [ViewName("NewOpenShareMarginTrade")]
    public sealed partial class OpenShareMarginTradeWindow2 : SessionWindowBase, IOpenShareMarginTradeWindow, IOpenTradeWindow2
    {
        #region CTOR

        /// <summary>
        /// The steps run in dependency order. The trade object must exist before the expense and
        /// note sessions that take it, and both sessions must exist before the change-log writer
        /// that takes theirs. InitializeComponent runs last, so the XAML bindings first read these
        /// properties only after the trade and its defaults are in place.
        /// </summary>
        public OpenShareMarginTradeWindow2(ViewContext2 portfolioManagerState, IObjectRepository<PortfolioManager.DatabaseModel.OpenTradeBaseObject> session) : base(portfolioManagerState, session.GetUnitOfWorkProvider())
        {
            // Built from the view context and the session provider that the base class got from
            // the repository's unit-of-work provider.
            this.BusinessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());
            // Every link raised through this object ends in this window's RaisePropertyChanged.
            m_PropertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            m_OpenTradesSession = session;

           // The trade is created through the passed repository rather than constructed directly,
           // and it is the single object behind the OpenShareMarginTradeObject,
           // OpenMarginTradeBaseObject, OpenTradeBaseObject and TradeObject properties.
           OpenShareMarginTradeObject = session.CreateObject<OpenShareMarginTradeObject>();
            // Both this and the note provider on the next line receive the new trade, so they
            // cannot move above its creation.
            m_TradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenShareMarginTradeObject);
            m_TradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenShareMarginTradeObject);
            // OpenTradeBaseObject here returns the trade created above, and the two session
            // arguments come from the objects built on the previous two lines.
            this.m_ChangeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<PortfolioManager.DatabaseModel.OpenTradeBaseObject>(Session.UserObject, session, OpenTradeBaseObject, m_TradeExpenseSessions.TradeExpensesSession, m_TradingNoteListProvider.TradingNotesSession);
            m_UserInterfaceState = new TradeEntryState();
            m_CurrencyState = new TradeCurrencyViewModel();

            // Subscribe for events.
            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkInstrumentAndTicker(m_PropertyChangedLinks, this);
            MarginTradeWindowActions.BindSelectedMarketObject(m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkOpenTradeFields(m_PropertyChangedLinks, this);
            OpenMarginTradeLinker.LinkOpenMarginTrade(m_PropertyChangedLinks, this);
            // The default formula, account, brokerage and market are applied after the links are
            // registered.
            TradeWindowHelper.SetDefaultShareMarginInstrumentFormula(this);
            TradeWindowBindings.ApplyDefaultAccountAndBrokerage(this);
            MarginTradeWindowActions.SetDefaultMarketObject(this);

            // Loads the XAML, whose bindings target the properties below.
            InitializeComponent();
        }

        #endregion

        #region MemberDatas

        /// <summary>
        /// Stays null until something assigns OutputFieldFormulas.
        /// </summary>
        private PortfolioManager.BusinessModel.OutputFieldFormulasList m_OutputFieldFormulas;
        /// <summary>
        /// Null means the StockTickerAsTickerController getter falls back to the session's stock
        /// ticker collection.
        /// </summary>
        private TickerCollection<PortfolioManager.DatabaseModel.StockTickerObject, PortfolioManager.DatabaseModel.TickerBaseObject> m_StockTickerAsTickerController = null;
        private readonly IObjectRepository<PortfolioManager.DatabaseModel.OpenTradeBaseObject> m_OpenTradesSession;
        private readonly PropertyChangedLinks m_PropertyChangedLinks;
        private readonly TradeEntryState m_UserInterfaceState;
        private readonly TradeCurrencyViewModel m_CurrencyState;
        #endregion

        #region Methods

        /// <summary>
        /// IsTradeExpenseObjectSelected and TickerBaseObjects are computed getters with no setter
        /// to raise notifications. Here they are declared dependent on SelectedTradeExpenseObject
        /// and StockTickerAsTickerController respectively.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree)
        {
            // The base class registers its own dependencies first.
            base.InitializePropertyDependencyTree(dependencyTree);

            #region Trade Expenses
            this.AddPropertyDependency(dependencyTree, () => this.IsTradeExpenseObjectSelected,
                                                    () => this.SelectedTradeExpenseObject);
            #endregion
            #region IInstrumentRelatedViewControl

            this.AddPropertyDependency(dependencyTree, () => this.TickerBaseObjects,
                                                    () => this.StockTickerAsTickerController);

            #endregion

        }

        /// <summary>
        /// After a successful save, this opens a new empty entry window on the same view context
        /// and repository. It is owned by this window's Owner rather than by this window, which
        /// closes next. If the save fails, the window stays open with the errors shown.
        /// </summary>
        private void AcceptTradeAndCloseWindow(object sender, RoutedEventArgs e)
        {
            if (SaveTrade())
            {
               DialogHelper.ShowOwnedDialog(() => new OpenShareMarginTradeWindow2(PortfolioManagerState, m_OpenTradesSession), this.Owner);
                this.Close();
            }
        }




        /// <summary>
        /// Validates the trade itself and its expenses. TradeObject and OpenShareMarginTradeObject
        /// are the same object. Both error sets are merged so the user sees every problem at once.
        /// The shared unit of work is committed only when the merged set is empty, and the return
        /// value tells callers whether that commit happened.
        /// </summary>
        private bool SaveTrade()
        {
            var openShareMarginTradeObjectValidator = new PortfolioManager.Validation.Validator.DatabaseModel.OpenShareMarginTradeObjectValidator(OpenShareMarginTradeObject);
            var tradeExpenseObjectValidator = new PortfolioManager.Validation.Validator.DatabaseModel.TradeExpenseObjectsValidator(TradeObject);
          
           
            
            var errors = PortfolioManager.Util.Errors.Merge(openShareMarginTradeObjectValidator.Errors, tradeExpenseObjectValidator.Errors);
            if (!errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                return true;
            }
            // On failure nothing is committed, and the edits stay pending in the unit of work.
            ValidationHelpers.ShowValidationErrors(this, errors);

            return false;
        }
        #endregion

        /// <summary>
        /// Confirmation of a ticker change is delegated to the shared margin-trade helper.
        /// </summary>
        private void StockNameControl_ProcessNewValue(DependencyObject sender, ProcessNewValueEventArgs e)
        {
            MarginTradeWindowActions.ConfirmTickerChange(this, e);
        }

        /// <summary>
        /// Goes through the shared helper instead of this window's SaveTrade.
        /// </summary>
        private void SaveTradeIfValidButton_Click(object sender, RoutedEventArgs e)
        {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        /// <summary>
        /// The new expense is added to the expense session only; the selection is left unchanged.
        /// </summary>
        private void NewExpenseButton_Click(object sender, RoutedEventArgs e)
        {
            this.m_TradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        /// <summary>
        /// Deletion needs a valid selected expense and then a yes answer; either check failing
        /// leaves the expense in place.
        /// </summary>
        private void DeleteTradeExpenseButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                    TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
            }
        }

        /// <summary>
        /// The note dialog works on the note set from this trade's provider and is owned by this
        /// window.
        /// </summary>
        private void NewNoteButton_Click(object sender, RoutedEventArgs e)
        {
            IModelHolder<TradingNoteObject> tradingNotes = m_TradingNoteListProvider.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        /// <summary>
        /// This follows the same validate-then-confirm order as expense deletion, but acts on the
        /// note session.
        /// </summary>
        private void DeleteNoteButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                    m_TradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
            }
        }

        /// <summary>
        /// The edit dialog gets the nested collection for the selected note, and only after that
        /// note passes validation.
        /// </summary>
        private void EditNoteButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                IModelCollection<TradingNoteObject, TradingNoteObject> tradingNoteLink = m_TradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
            }
        }

        /// <summary>
        /// Closing here commits nothing; any uncommitted changes are simply left behind.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(this, "Wanna leave without a remorse?", "New Margin Share Trade", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                this.Close();
        }

        /// <summary>
        /// This saves like the accept button but opens no follow-up window.
        /// </summary>
        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            if (SaveTrade())
            {
                this.Close();
            }
        }

        #region Properties

        /// <summary>
        /// This hides an inherited member and returns the window typed as SessionWindowBase.
        /// </summary>
        public new SessionWindowBase This
        {
            get { return this; }
        }

        public PortfolioManager.BusinessModel.IBusinessModelState BusinessModelState { get; private set; }

        public TradeEntryState UserInterfaceState
        {
            get { return m_UserInterfaceState; }
        }
    

    


        public TradeCurrencyViewModel CurrencyState
        {
            get { return m_CurrencyState; }
        }

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            // The lookup lists here and below are fetched from the session on every read and are
            // not cached in this window.
            get { return Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection; }
        }

        public SortableBindingList<AccountObject> ActiveAccountObjects
        {
            get { return Session.GetAccountListModel().ActiveAccountObjects; }
        }

        public SortableBindingList<MarketObject> MarketObjects
        {
            get { return Session.GetMarketObjectCache().OrdinaryMarketObjects; }
        }

        public TickerCollection<PortfolioManager.DatabaseModel.StockTickerObject, PortfolioManager.DatabaseModel.TickerBaseObject> StockTickerAsTickerController
        {
            // Returns the explicitly set collection when there is one, otherwise the session's
            // stock ticker collection.
            get { return m_StockTickerAsTickerController ?? Session.GetStockTickerBaseCollection(); }
            set { this.SetProperty(ref m_StockTickerAsTickerController, value, () => this.GetPropertyName(() => StockTickerAsTickerController), new { StockTickerAsTickerController }); }
        }

        public SortableBindingList<TickerBaseObject> TickerBaseObjects
        {
            // This is derived from StockTickerAsTickerController, which is why it appears in the
            // dependency tree.
            get { return this.StockTickerAsTickerController.GetTickers().DatabaseModelObjectCollection; }
        }

        public SortableBindingList<CurrencyObject> CurrencyObjects
        {
            get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; }
        }

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects
        {
            get { return Session.GetTradeGroupRepository().ActiveTradeGroupObjects; }
        }

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        public PortfolioManager.DatabaseModel.OpenShareMarginTradeObject OpenShareMarginTradeObject { get; private set; }

        public PortfolioManager.DatabaseModel.OpenMarginTradeBaseObject OpenMarginTradeBaseObject
        {
            get { return OpenShareMarginTradeObject; }
        }

        public PortfolioManager.DatabaseModel.OpenTradeBaseObject OpenTradeBaseObject
        {
            get
            {
                return OpenShareMarginTradeObject;
            }
        }

        public PortfolioManager.DatabaseModel.ITradeObject TradeObject { get { return OpenShareMarginTradeObject; } }




        public PortfolioManager.BusinessModel.OutputFieldFormulasList OutputFieldFormulas
        {
            get { return m_OutputFieldFormulas; }
            // As with the other selection setters, SetProperty receives the backing field, the new
            // value and the property name.
            set { this.SetProperty(ref m_OutputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas }); }
        }
        private MarketObject marketObject = null;

        public MarketObject SelectedMarketObject
        {
            get
            {
                return marketObject;
            }
            set
            {
                this.SetProperty(ref marketObject, value, () => this.GetPropertyName(() => SelectedMarketObject), new { SelectedMarketObject });
            }
        }
        private InstrumentFormulaObject selectedInstrumentFormulaObject = null;
        

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get
            {
                return selectedInstrumentFormulaObject;
            }
            set
            {
                this.SetProperty(ref selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject });
            }
        }

        private List<InstrumentFormulaObject> instrumentFormulaObjects = null;

        /// <summary>
        /// The list is built on the first read and then reused. It holds the formulas queried for
        /// the ShareMargin instrument type, and later reads never query again.
        /// </summary>
        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                if (instrumentFormulaObjects == null)
                {
                    instrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(
                        InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, PortfolioManager.DatabaseModel.InstrumentType.ShareMargin)
                        );
                }
                return instrumentFormulaObjects;
            }
        }

        public IObjectRepository<PortfolioManager.DatabaseModel.TradeExpenseObject> TradeExpensesSession 
        {
            get { return m_TradeExpenseSessions.TradeExpensesSession; }
        }

        private PortfolioManager.DatabaseModel.TradeExpenseObject selectedTradeExpenseObject = null;
        public PortfolioManager.DatabaseModel.TradeExpenseObject SelectedTradeExpenseObject
        {
            get { return selectedTradeExpenseObject; }
            set { this.SetProperty(ref selectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject }); }
        }
        /// <summary>
        /// This is true whenever an expense is selected, and the delete button's validation relies
        /// on that selection.
        /// </summary>
        public bool IsTradeExpenseObjectSelected { get { return SelectedTradeExpenseObject != null; } }

        /// <summary>
        /// This is the same note session the delete handler uses through the provider.
        /// </summary>
        public IObjectRepository<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> TradingNotesSession { get { return this.m_TradingNoteListProvider.TradingNotesSession; } }

        private PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject selectedTradingNoteObject = null;

        public PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject SelectedTradingNoteObject
        {
            get { return selectedTradingNoteObject; }
            set { this.SetProperty(ref selectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject }); }
        }

        #endregion

        /// <summary>
        /// Created in the constructor from the trade repository, the trade itself, and the expense
        /// and note sessions.
        /// </summary>
        private ChangeLogWriter<PortfolioManager.DatabaseModel.OpenTradeBaseObject> m_ChangeLogWriter;
        /// <summary>
        /// These two fields are set in the constructor before the change-log writer, which depends
        /// on their sessions.
        /// </summary>
        private TradingNoteListProvider m_TradingNoteListProvider;
        private TradeExpenseSessions m_TradeExpenseSessions;
    }
}
