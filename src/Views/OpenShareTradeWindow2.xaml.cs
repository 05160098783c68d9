/*
 * Lets the user edit the open share trade currently selected in an open-trade source, together
 * with its trade expenses and trading notes. The constructor builds expense and note sessions and
 * a change-log writer on the window's session provider. It then registers property-change links
 * through helper classes and only afterwards calls InitializeComponent. Button handlers pass
 * validation, confirmation and dialogs to helpers. Saving validates the trade and its expenses
 * together and commits the unit of work only when there are no errors. The remaining properties
 * expose session lookup lists and the current selections, and their setters raise change
 * notifications through SetProperty.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Views
{
    /// <summary>
    /// Interaktionslogik für OpenShareTradeWindow.xaml
    /// </summary>
    [ViewName("EditOpenShareTrade")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Window"), SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "Window")]
    public sealed partial class OpenShareTradeWindow2 : SessionWindowBase, IOpenShareTradeWindow
    {
        private readonly IBusinessModelState m_BusinessModelState;
        private OutputFieldFormulasList m_OutputFieldFormulas;
        private MarketObject m_SelectedMarketObject;
        private InstrumentFormulaObject m_SelectedInstrumentFormulaObject;
        /// <summary>
        /// Stays null until the setter is used; the getter then falls back to the session's stock
        /// ticker collection.
        /// </summary>
        private TickerCollection<StockTickerObject, TickerBaseObject> m_StockTickerAsTickerController;
        private readonly IModelObjectSource<OpenTradeBaseObject> m_OpenTradeSource;
        /// <summary>
        /// Filled on first read of InstrumentFormulaObjects and reused after that.
        /// </summary>
        private List<InstrumentFormulaObject> m_InstrumentFormulaObjects;
        private TradeExpenseObject m_SelectedTradeExpenseObject;
        private TradingNoteObject m_SelectedTradingNoteObject;
        private readonly TradeExpenseSessions m_TradeExpenseSessions;
        private readonly TradingNoteListProvider m_TradingNoteListProvider;
        private readonly ChangeLogWriter<OpenTradeBaseObject> m_ChangeLogWriter;
        /// <summary>
        /// Holds the links registered in the constructor; raised changes are forwarded to this
        /// window's RaisePropertyChanged.
        /// </summary>
        private readonly PropertyChangedLinks m_PropertyChangedLinks;
        private readonly TradeEntryState m_UserInterfaceState;
        private readonly TradeCurrencyViewModel m_CurrencyState;

        public OpenShareTradeWindow2(ViewContext2 p_PortfolioManagerState, IModelObjectSource<OpenTradeBaseObject> p_OpenTradeSource)
            : base(p_PortfolioManagerState, p_OpenTradeSource.GetUnitOfWorkProvider())
        {
            // Shares the session provider with the expense and note sessions built below.
            this.m_BusinessModelState = new BusinessModelContext(p_PortfolioManagerState, Session.GetSessionProvider());
            this.m_PropertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);

            this.m_OpenTradeSource = p_OpenTradeSource;
            // OpenShareTradeObject reads m_OpenTradeSource, so the assignment above must come
            // before this line and the next one.
            this.m_TradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, OpenShareTradeObject);
            this.m_TradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, OpenShareTradeObject);
            // Takes both the expense session and the note session, so it can only be created after
            // the two lines above.
            this.m_ChangeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, p_OpenTradeSource, p_OpenTradeSource.SelectedItem(), this.m_TradeExpenseSessions.TradeExpensesSession, this.m_TradingNoteListProvider.TradingNotesSession);

            this.m_UserInterfaceState = new TradeEntryState();
            this.m_CurrencyState = new TradeCurrencyViewModel();

            // Fills the currency state from the trade before any links are registered or UI rules
            // are applied to it.
            TradeWindowHelper.UpdateTradeCurrencyState(this.CurrencyState.TradeState, this.TradeObject);
            TradeWindowHelper.LinkTradeWindowProperties(this.m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkInstrumentAndTicker(this.m_PropertyChangedLinks, this);
            OpenShareTradeActions.LinkSelectedMarketObject(this.m_PropertyChangedLinks, this);
            OpenTradeQuantityLinker2.Link(this.m_PropertyChangedLinks, this);
            TradeWindowBindings.LinkOpenTradeFields(this.m_PropertyChangedLinks, this);
            TradeWindowHelper.SetDefaultShareInstrumentFormula(this);

            // Assigned through the property setter after the links above exist, starting from the
            // market of the trade's ticker.
            this.SelectedMarketObject = this.OpenShareTradeObject.TickerBaseObject.MarketObject;

            // Derives the UI state from the currency state filled earlier, before the XAML
            // bindings first read it.
            TradeUserInterfaceRules.UpdateUserInterfaceState(this.CurrencyState, this.UserInterfaceState);

            // Runs last so bindings see the links, the default instrument formula and the selected
            // market already in place.
            this.InitializeComponent();
        }

        /// <summary>
        /// Registers derived properties so that a change to the source also raises a change for the
        /// dependent property.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> p_Tree)
        {
            base.InitializePropertyDependencyTree(p_Tree);

            // IsTradeExpenseObjectSelected is computed from SelectedTradeExpenseObject and would
            // otherwise never be re-announced.
            this.AddPropertyDependency(p_Tree, () => IsTradeExpenseObjectSelected, () => this.SelectedTradeExpenseObject);
            // TickerBaseObjects is read from StockTickerAsTickerController, so replacing the
            // controller refreshes that list.
            this.AddPropertyDependency(p_Tree, () => TickerBaseObjects, () => this.StockTickerAsTickerController);
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "Lambda"),
         SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WPF")]
        private void ValidationMarketObjectsInDataGrid_OnProcessNewValue(DependencyObject p_Sender, ProcessNewValueEventArgs p_E)
        {
            // Passes the grid's new-value event on; the action gets both this window and the event
            // arguments.
            OpenShareTradeActions.ConfirmAndApplyStockTicker(this, p_E);
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void EditTradeBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            TradeWindowBindings.SaveTradeIfValid(this);
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void NewTradeExpenseObjectBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            this.m_TradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void DeleteTradeExpenseObjectBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            // The && short-circuits, so the yes/no question appears only after the selected
            // expense passes validation.
            if (ValidationHelpers.ValidateTradeExpense(this, this.SelectedTradeExpenseObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                // Removes the expense from the expense session only; nothing is committed until
                // Save.
                this.m_TradeExpenseSessions.TradeExpensesSession.DeleteItem(this.SelectedTradeExpenseObject);
            }
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void OpenTradingNoteBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            // The note set is fetched before the dialog opens, and the factory lambda captures it.
            IModelHolder<TradingNoteObject> tradingNotes = this.m_TradingNoteListProvider.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(this.PortfolioManagerState, tradingNotes), this);
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF"),
         SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WPF")]
        private void TradingNoteEditBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            // A new editor is opened only when the selected note validates.
            if (ValidationHelpers.ValidateTradingNote(this, this.SelectedTradingNoteObject))
            {
                // Wraps the selected note in a nested collection that the edit dialog works on.
                IModelCollection<TradingNoteObject, TradingNoteObject> tradingNoteLink = this.m_TradingNoteListProvider.GetNestedTradingNoteCollection(this.SelectedTradingNoteObject);
                DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(this.PortfolioManagerState, tradingNoteLink), this);
            }
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void DeleteTradingNoteBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            // Same pattern as expense deletion: validate first, then confirm, then delete from the
            // note session.
            if (ValidationHelpers.ValidateTradingNote(this, this.SelectedTradingNoteObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                this.m_TradingNoteListProvider.TradingNotesSession.DeleteItem(this.SelectedTradingNoteObject);
            }
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF")]
        private void CancelBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            // Only a Yes answer closes the window; this handler commits nothing.
            if (DXMessageBox.Show(this, StringResolver.GetString(-997615468), StringResolver.GetString(-997615272), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "WPF"),
         SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WPF")]
        private void SaveBtn_OnClick(object p_Sender, RoutedEventArgs p_Args)
        {
            OpenShareTradeObjectValidator tradeValidator = new OpenShareTradeObjectValidator(this.OpenShareTradeObject);
            TradeExpenseObjectsValidator tradeExpensesValidator = new TradeExpenseObjectsValidator(this.TradeObject);
            // Combines the trade errors and the expense errors, so one check and one message cover
            // both.
            Errors errors = Errors.Merge(new IReadOnlyErrors[] { tradeValidator.Errors, tradeExpensesValidator.Errors });

            if (!errors.HasErrors)
            {
                // Commits the window's unit of work, which covers trade, expense and note changes,
                // and then closes. The return skips the error display.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
                return;
            }

            // Reached only when the merged errors are not empty; the window stays open with
            // nothing committed.
            ValidationHelpers.ShowValidationErrors(this, errors);
        }

        /// <summary>
        /// Exposes the window as its base type to helpers that receive it through the interface.
        /// </summary>
        public SessionWindowBase This => this;

        public IBusinessModelState BusinessModelState => this.m_BusinessModelState;

        public TradeEntryState UserInterfaceState => this.m_UserInterfaceState;

        public TradeCurrencyViewModel CurrencyState => this.m_CurrencyState;

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;

        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().OrdinaryMarketObjects;

        public TickerCollection<StockTickerObject, TickerBaseObject> StockTickerAsTickerController
        {
            get
            {
                // Without an assigned controller, each read asks the session again instead of
                // caching the result.
                if (this.m_StockTickerAsTickerController == null)
                {
                    return Session.GetStockTickerBaseCollection();
                }

                return this.m_StockTickerAsTickerController;
            }
            // Setting a value replaces the session fallback from then on.
            set => this.SetProperty(ref this.m_StockTickerAsTickerController, value, () => this.GetPropertyName(() => this.StockTickerAsTickerController), new { this.StockTickerAsTickerController });
        }

        /// <summary>
        /// Depends on the controller above and is re-announced through the dependency tree.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects => this.StockTickerAsTickerController.GetTickers().DatabaseModelObjectCollection;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        /// <summary>
        /// A direct cast, so a selected item that is not an OpenShareTradeObject throws
        /// InvalidCastException.
        /// </summary>
        public OpenShareTradeObject OpenShareTradeObject => (OpenShareTradeObject)this.m_OpenTradeSource.SelectedItem();

        /// <summary>
        /// Same selected item as above, typed as the base trade class for quantity checks.
        /// </summary>
        public OpenTradeBaseObject OpenTradeBaseObject => this.m_OpenTradeSource.SelectedItem();

        /// <summary>
        /// Same selected item again, typed as ITradeObject for currency state and expense
        /// validation.
        /// </summary>
        public ITradeObject TradeObject => this.m_OpenTradeSource.SelectedItem();

        public OutputFieldFormulasList OutputFieldFormulas
        {
            get => this.m_OutputFieldFormulas;
            set => this.SetProperty(ref this.m_OutputFieldFormulas, value, () => this.GetPropertyName(() => this.OutputFieldFormulas), new { this.OutputFieldFormulas });
        }

        public MarketObject SelectedMarketObject
        {
            get => this.m_SelectedMarketObject;
            set => this.SetProperty(ref this.m_SelectedMarketObject, value, () => this.GetPropertyName(() => this.SelectedMarketObject), new { this.SelectedMarketObject });
        }

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get => this.m_SelectedInstrumentFormulaObject;
            set => this.SetProperty(ref this.m_SelectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => this.SelectedInstrumentFormulaObject), new { this.SelectedInstrumentFormulaObject });
        }

        public List<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            get
            {
                if (this.m_InstrumentFormulaObjects == null)
                {
                    // Queries the cache for share formulas only, using the window's unit of work;
                    // later reads return this stored list.
                    this.m_InstrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(
                        InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Share)
                        );
                }

                return this.m_InstrumentFormulaObjects;
            }
        }

        /// <summary>
        /// Shares the repository used by the add and delete expense handlers and by the change-log
        /// writer.
        /// </summary>
        public IObjectRepository<TradeExpenseObject> TradeExpensesSession => this.m_TradeExpenseSessions.TradeExpensesSession;

        public TradeExpenseObject SelectedTradeExpenseObject
        {
            get => this.m_SelectedTradeExpenseObject;
            set => this.SetProperty(ref this.m_SelectedTradeExpenseObject, value, () => this.GetPropertyName(() => this.SelectedTradeExpenseObject), new { this.SelectedTradeExpenseObject });
        }

        /// <summary>
        /// Drives button enabling; kept current by the dependency registered for
        /// SelectedTradeExpenseObject.
        /// </summary>
        public bool IsTradeExpenseObjectSelected => this.SelectedTradeExpenseObject != null;

        /// <summary>
        /// The same note repository that the delete handler removes items from.
        /// </summary>
        public IObjectRepository<TradingNoteObject> TradingNotesSession => this.m_TradingNoteListProvider.TradingNotesSession;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get => this.m_SelectedTradingNoteObject;
            set => this.SetProperty(ref this.m_SelectedTradingNoteObject, value, () => this.GetPropertyName(() => this.SelectedTradingNoteObject), new { this.SelectedTradingNoteObject });
        }

        /// <summary>
        /// True only when the helper finds that every open trade quantity of the trade is closed.
        /// </summary>
        public bool FullEdit => TradeWindowHelper.AreAllOpenTradeQuantitiesClosed(this.OpenTradeBaseObject);
        /// <summary>
        /// Counts quantity records, so 2 or more gives true, while 1 or 0 gives false.
        /// </summary>
        public bool HasBeenSplit => this.OpenTradeBaseObject.OpenTradeQuantityObjects.Count > 1;
    }
}
