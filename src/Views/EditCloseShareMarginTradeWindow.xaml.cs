/*
 * Edits an open share margin trade, which is the selected item of the model source given to the
 * constructor. The constructor builds expense and trading note sessions on the window's session
 * and a change-log writer over the trade and both sessions. It then links properties so that
 * ticker, market, quantity and margin fields update one another, all before the XAML loads. Button
 * handlers add or delete expenses, open trading note dialogs, and either close after a yes/no
 * question or validate the trade and its expenses, commit the unit of work and close. Most list
 * properties read through to session caches on each access.
 */
using System.Collections.Generic;
using System.ComponentModel;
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
    [ViewName("EditOpenShareMarginTrade")]
    public sealed partial class OpenShareMarginTradeWindow : SessionWindowBase, IOpenShareMarginTradeWindow, IOpenTradeWindow2, IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The trade being edited. TradeObject, OpenTradeBaseObject and OpenShareMarginTradeObject
        /// each call SelectedItem on this source every time they are read, so they always return
        /// the same current selection.
        /// </summary>
        private readonly IModelObjectSource<OpenTradeBaseObject> _OpenTradeSession;

        private readonly TradeExpenseSessions _TradeExpenseSessions;
        private readonly TradingNoteListProvider _TradingNoteListProvider;
        private readonly ChangeLogWriter<OpenTradeBaseObject> _OpenTradeChangeLog;

        /// <summary>
        /// Built with RaisePropertyChanged, so a change made through any link raises this window's
        /// PropertyChanged event.
        /// </summary>
        private readonly PropertyChangedLinks _PropertyChangedLinks;

        /// <summary>
        /// Stays null until something sets it. Until then the getter falls back to the session's
        /// stock ticker collection.
        /// </summary>
        private TickerCollection<StockTickerObject, TickerBaseObject> _StockTickerAsTickerController;
        private OutputFieldFormulasList _OutputFieldFormulas;
        private MarketObject _SelectedMarketObject;
        private InstrumentFormulaObject _SelectedInstrumentFormulaObject;
        private List<InstrumentFormulaObject> _InstrumentFormulaObjects;
        private TradeExpenseObject _SelectedTradeExpenseObject;
        private TradingNoteObject _SelectedTradingNoteObject;

        #endregion Fields

        /// <summary>
        /// The order matters here. The links object must exist before the Link calls use it. The
        /// expense and note helpers must exist before the change-log writer, which takes their
        /// sessions. SelectedMarketObject is assigned only after the links are in place, so linked
        /// handlers see that assignment. InitializeComponent runs last, so bindings start from
        /// state that is already set up.
        /// </summary>
        public OpenShareMarginTradeWindow(ViewContext2 viewContext, IModelObjectSource<OpenTradeBaseObject> openTradeSession) : base(viewContext, openTradeSession.GetUnitOfWorkProvider())
        {
            // Assigns the readonly field declared with the BusinessModelState property below. This
            // is allowed here because the assignment is in the constructor.
            _BusinessModelState = new BusinessModelContext(viewContext, Session.GetSessionProvider());
            _PropertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            _OpenTradeSession = openTradeSession;
            // The expense and note helpers share the same session provider and are both bound to
            // the trade being edited.
            _TradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenShareMarginTradeObject);
            _TradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenShareMarginTradeObject);
            // Receives the user, the trade source, the selected trade, and both child sessions, so
            // it covers the trade together with its expenses and notes.
            _OpenTradeChangeLog = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, openTradeSession, openTradeSession.SelectedItem(), _TradeExpenseSessions.TradeExpensesSession, _TradingNoteListProvider.TradingNotesSession);

            TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(_PropertyChangedLinks, this);
            TradeWindowBindings.LinkInstrumentAndTicker(_PropertyChangedLinks, this);
            MarginTradeWindowActions.BindSelectedMarketObject(_PropertyChangedLinks, this);
            OpenTradeQuantityLinker2.Link(_PropertyChangedLinks, this);
            TradeWindowBindings.LinkOpenTradeFields(_PropertyChangedLinks, this);
            OpenMarginTradeLinker.LinkOpenMarginTrade(_PropertyChangedLinks, this);
            TradeWindowHelper.SetDefaultShareMarginInstrumentFormula(this);

            // Goes through the setter rather than the field, so SetProperty raises a change
            // notification. Any handler linked to SelectedMarketObject reacts to the trade's own
            // market taken from its ticker.
            SelectedMarketObject = OpenShareMarginTradeObject.TickerBaseObject.MarketObject;

            // Runs after the links and the default formula are set, so the UI state is computed
            // from the currency state already updated for this trade.
            TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);

            InitializeComponent();
        }

        /// <summary>
        /// Registers derived properties with their sources. A change notice on
        /// SelectedTradeExpenseObject also refreshes IsTradeExpenseObjectSelected, and one on
        /// StockTickerAsTickerController refreshes TickerBaseObjects. Without these entries,
        /// bindings on the derived properties would keep stale values.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            this.AddPropertyDependency(propertyDependencyTree, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
            this.AddPropertyDependency(propertyDependencyTree, () => TickerBaseObjects, () => StockTickerAsTickerController);
        }

        #region Event Consuming Methods

        private void TickerEdit_OnProcessNewValue(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            MarginTradeWindowActions.ConfirmTickerChange(this, e);
        }

        private void Button_OnClick_2(object sender, RoutedEventArgs e)
        {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        /// <summary>
        /// Adds a new expense object to the expense session. This handler does not commit anything.
        /// </summary>
        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void Button_OnClick_1(object sender, RoutedEventArgs e)
        {
            // The && short-circuits. The yes/no question is asked only after the selected expense
            // validates, and the delete runs only when both checks return true.
            if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject) &&
                ValidationHelpers.ConfirmYesNo(this))
            {
                TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
            }
        }

        private void Button_OnClick_3(object sender, RoutedEventArgs e)
        {
            // The dialog factory is a lambda. ShowOwnedDialog builds the window itself and sets
            // this window as its owner.
            IModelHolder<TradingNoteObject> tradingNotes = _TradingNoteListProvider.GetTradingNoteObjectSet();

            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
        }

        private void Button_OnClick_4(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                // The selected note is validated first. The edit dialog then gets a collection
                // nested on that note, not the whole note set.
                IModelCollection<TradingNoteObject, TradingNoteObject> tradingNote = _TradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);

                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNote), this);
            }
        }

        private void Button_OnClick_6(object sender, RoutedEventArgs e)
        {
            // The same short-circuit pattern as the expense delete: validate first, then confirm,
            // then delete from the notes session.
            if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject) &&
                ValidationHelpers.ConfirmYesNo(this))
            {
                _TradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
            }
        }

        private void Button_OnClick_7(object sender, RoutedEventArgs e)
        {
            // Closes on Yes without committing the unit of work. On No, the window stays open with
            // its edits kept.
            if (DXMessageBox.Show(this, StringResolver.GetString(-997615468), StringResolver.GetString(-997615272), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Close();
            }
        }

        private void Button_OnClick_8(object sender, RoutedEventArgs e)
        {
            // Only the trade and its expenses are validated here. Trading notes are not part of
            // this check.
            OpenShareMarginTradeObjectValidator openTradeObjectValidator = new OpenShareMarginTradeObjectValidator(OpenShareMarginTradeObject);
            TradeExpenseObjectsValidator tradeExpenseObjectsValidator = new TradeExpenseObjectsValidator(TradeObject);

            // Merges both error sets so that one dialog can show every problem at once.
            Errors errors = Errors.Merge(openTradeObjectValidator.Errors, tradeExpenseObjectsValidator.Errors);

            if (errors.HasErrors)
                ValidationHelpers.ShowValidationErrors(this, errors);
            else
            {
                // Commits before Close. If CommitChanges throws, Close is never reached and the
                // window stays open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
        }

        #endregion Event Consuming Methods

        /// <summary>
        /// Hides a base member with new and returns this window typed as SessionWindowBase.
        /// </summary>
        public new SessionWindowBase This
        {
            get { return this; }
        }

        #region Properties

        public IBusinessModelState BusinessModelState { get { return _BusinessModelState; } }
        private readonly IBusinessModelState _BusinessModelState;

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects { get { return Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection; } }
        public SortableBindingList<AccountObject> ActiveAccountObjects { get { return Session.GetAccountListModel().ActiveAccountObjects; } }
        public SortableBindingList<MarketObject> MarketObjects { get { return Session.GetMarketObjectCache().OrdinaryMarketObjects; } }
        /// <summary>
        /// The getter falls back to the session collection while no collection has been set. The
        /// setter raises a notice that also refreshes TickerBaseObjects through the dependency
        /// registered in InitializePropertyDependencyTree.
        /// </summary>
        public TickerCollection<StockTickerObject, TickerBaseObject> StockTickerAsTickerController { get { return _StockTickerAsTickerController ?? Session.GetStockTickerBaseCollection(); } set { this.SetProperty(ref _StockTickerAsTickerController, value, () => this.GetPropertyName(() => StockTickerAsTickerController), new { StockTickerAsTickerController }); } }
        public SortableBindingList<TickerBaseObject> TickerBaseObjects { get { return StockTickerAsTickerController.GetTickers().DatabaseModelObjectCollection; } }
        public SortableBindingList<CurrencyObject> CurrencyObjects { get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; } }
        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects { get { return Session.GetTradeGroupRepository().ActiveTradeGroupObjects; } }

        /// <summary>
        /// A precondition: the source's selected item must be an OpenShareMarginTradeObject,
        /// otherwise the cast throws InvalidCastException. The constructor reads this property, so
        /// a wrong item type fails while the window is being built.
        /// </summary>
        public OpenShareMarginTradeObject OpenShareMarginTradeObject { get { return (OpenShareMarginTradeObject)_OpenTradeSession.SelectedItem(); } }
        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject { get { return OpenShareMarginTradeObject; } }
        public OpenTradeBaseObject OpenTradeBaseObject { get { return _OpenTradeSession.SelectedItem(); } }
        #endregion

        #region Properties

        #region DependencyProperty

        public ITradeObject TradeObject
        {
            get { return _OpenTradeSession.SelectedItem(); }
        }

        #endregion DependencyProperty

        #region DependencyProperty

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get { return _OutputFieldFormulas; }
            set { this.SetProperty(ref _OutputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas }); }
        }

        #endregion DependencyProperty

        #region DependencyProperty

        /// <summary>
        /// Created by a field initializer, which runs before the constructor body. The constructor
        /// can therefore pass CurrencyState to the helpers before InitializeComponent.
        /// </summary>
        public TradeCurrencyViewModel CurrencyState { get { return _CurrencyState; } }
        private readonly TradeCurrencyViewModel _CurrencyState = new TradeCurrencyViewModel();

        #endregion DependencyProperty

        #region DependencyProperty

        public TradeEntryState UserInterfaceState { get { return _UserInterfaceState; } }
        /// <summary>
        /// Also created by a field initializer, so it exists when the constructor calls
        /// UpdateUserInterfaceState.
        /// </summary>
        private readonly TradeEntryState _UserInterfaceState = new TradeEntryState();

        #endregion DependencyProperty

        #region DependencyProperty

        public MarketObject SelectedMarketObject
        {
            get { return _SelectedMarketObject; }
            set { this.SetProperty(ref _SelectedMarketObject, value, () => this.GetPropertyName(() => SelectedMarketObject), new { SelectedMarketObject }); }
        }

        #endregion DependencyProperty

        #region DependencyProperty

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get { return _SelectedInstrumentFormulaObject; }
            set { this.SetProperty(ref _SelectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject }); }
        }

        /// <summary>
        /// Formulas are queried with the window's unit of work and filtered to
        /// InstrumentType.ShareMargin.
        /// </summary>
        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                // The share margin formulas are queried once on first access and then kept for the life
                // of the window. Later changes in the data context do not show here.
                return _InstrumentFormulaObjects ?? (_InstrumentFormulaObjects = CollectionExtensions.AsReusable(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.ShareMargin)));
            }
        }

        #endregion DependencyProperty

        #region DependencyProperty

        public IObjectRepository<TradeExpenseObject> TradeExpensesSession { get { return _TradeExpenseSessions.TradeExpensesSession; } }
        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get { return _SelectedTradeExpenseObject; }
            set { this.SetProperty(ref _SelectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject }); }
        }
        /// <summary>
        /// Computed on every read, so it has no notification of its own. Its change notices come
        /// from the dependency on SelectedTradeExpenseObject.
        /// </summary>
        public bool IsTradeExpenseObjectSelected { get { return SelectedTradeExpenseObject != null; } }

        #endregion DependencyProperty

        #region DependencyProperty

        public IObjectRepository<TradingNoteObject> TradingNotesSession { get { return _TradingNoteListProvider.TradingNotesSession; } }

        public TradingNoteObject SelectedTradingNoteObject
        {
            get { return _SelectedTradingNoteObject; }
            set { this.SetProperty(ref _SelectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject }); }
        }

        #endregion DependencyProperty

        #region Dynamic Properties

        /// <summary>
        /// Recomputed on every read from the trade's open quantities. It is true exactly when the
        /// helper reports all of them closed.
        /// </summary>
        public bool FullEdit { get { return TradeWindowHelper.AreAllOpenTradeQuantitiesClosed(OpenTradeBaseObject); } }
        /// <summary>
        /// Counts the trade's open quantity rows. For example, 2 rows gives true, while 1 or 0 rows
        /// gives false.
        /// </summary>
        public bool HasBeenSplit { get { return this.OpenTradeBaseObject.OpenTradeQuantityObjects.Count > 1; } }

        #endregion Dynamic Properties

        #endregion Properties
    }
}
