/*
 * Lets the user enter a new open futures trade or edit a stored one, using the unit of work the
 * base window gets from the trade source. Both public constructors pass through one private
 * constructor. It builds the business-model context, the expense and note sessions and a
 * change-log writer, then registers property-change links and applies defaults before the XAML is
 * loaded. The Save and OK handlers validate the trade and its expenses together and commit the
 * unit of work, and OK then opens a blank entry window when a repository was supplied. Lookup
 * lists are read from the session, and selection properties raise change notifications through
 * SetProperty.
 */
using System;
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

namespace Views {
    [ViewName( "NewOpenFuturesTrade" )]
    public sealed partial class OpenFuturesTradeEntryWindow  :  SessionWindowBase, IOpenFuturesTradeWindow, IOpenTradeWindow2 {
        /// <summary>
        /// Null when editing a stored trade, because the second constructor passes null. OnClickOk
        /// uses a non-null value to decide whether to open another blank entry window after saving.
        /// </summary>
        private readonly IObjectRepository<OpenTradeBaseObject> moOpenTradeSession;

        private readonly TradeExpenseSessions moTradeExpenseEditorHandler;

        private readonly TradingNoteListProvider moTradingNoteEditorHandler;

        private readonly ChangeLogWriter<OpenTradeBaseObject> moChangeLogWriter;

        private readonly PropertyChangedLinks moPropertyChangedLinks;
        private readonly IBusinessModelState moBusinessModelState;

        /// <summary>
        /// Created by the field initializer, so CurrencyState already exists when the constructor
        /// seeds it from the trade.
        /// </summary>
        private readonly TradeEntryState moUserInterfaceState = new TradeEntryState();

        private readonly TradeCurrencyViewModel moCurrencyState = new TradeCurrencyViewModel();
        /// <summary>
        /// Stays null until the property setter assigns it. While it is null, the getter falls back
        /// to the session's futures collection.
        /// </summary>
        private TickerCollection<FuturesTickerObject, TickerBaseObject> moFuturesTickerController;

        private readonly OpenFuturesTradeObject moOpenFuturesTradeObject;
        private OutputFieldFormulasList moOutputFieldFormulas;

        private MarketObject moSelectedMarketObject;
        private InstrumentFormulaObject moSelectedInstrumentFormulaObject;

        /// <summary>
        /// Filled once, on the first read of InstrumentFormulaObjects, and reused after that.
        /// </summary>
        private List<InstrumentFormulaObject> moInstrumentFormulaObjects;

        private TradeExpenseObject moSelectedTradeExpenseObject;

        private TradingNoteObject moSelectedTradingNoteObject;

        /// <summary>
        /// New-trade path: a futures trade is created in the repository. The same repository serves
        /// as both the creation target and the event source, so OK can open another blank window
        /// afterwards.
        /// </summary>
        public OpenFuturesTradeEntryWindow( ViewContext2 aoPortfolioManagerState, IObjectRepository<OpenTradeBaseObject> aoOpenTradeSession )
            : this( aoPortfolioManagerState, aoOpenTradeSession, aoOpenTradeSession, aoOpenTradeSession.CreateObject<OpenFuturesTradeObject>() ) {
        }

        /// <summary>
        /// Edits the stored futures trade the source selects (TradeWindowOpener.ShowOpenTradeEditor);
        /// with no repository to create in, Save saves and closes without opening a new window.
        /// </summary>
        public OpenFuturesTradeEntryWindow( ViewContext2 aoPortfolioManagerState, IModelObjectSource<OpenTradeBaseObject> aoOpenTradeSource )
            : this( aoPortfolioManagerState, null, aoOpenTradeSource, (OpenFuturesTradeObject)aoOpenTradeSource.SelectedItem() ) {
        }

        /// <summary>
        /// The base constructor receives the unit-of-work provider from the event source. Every
        /// later Session call depends on that provider.
        /// </summary>
        private OpenFuturesTradeEntryWindow( ViewContext2 aoPortfolioManagerState, IObjectRepository<OpenTradeBaseObject> aoOpenTradeSession, IObjectEvents<OpenTradeBaseObject> aoOpenTradeEvents, OpenFuturesTradeObject aoOpenFuturesTradeObject )
            : base( aoPortfolioManagerState, aoOpenTradeEvents.GetUnitOfWorkProvider() ) {
            moBusinessModelState = new BusinessModelContext( aoPortfolioManagerState, Session.GetSessionProvider() );
            moPropertyChangedLinks = new PropertyChangedLinks( RaisePropertyChanged );

            moOpenTradeSession = aoOpenTradeSession;
            // Must be assigned before the handlers below are built, because OpenFuturesTradeObject
            // reads this field and they would otherwise receive null.
            moOpenFuturesTradeObject = aoOpenFuturesTradeObject;

            // The expense and note handlers are built on the same session provider as the trade,
            // with the trade as their owner.
            moTradeExpenseEditorHandler = new TradeExpenseSessions( Session.GetSessionProvider(), false, OpenFuturesTradeObject );
            moTradingNoteEditorHandler = new TradingNoteListProvider( Session.GetSessionProvider(), false, OpenFuturesTradeObject );

            // Takes the expense and note sessions created just above, so those handlers must exist
            // before this call.
            moChangeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>( Session.UserObject, aoOpenTradeEvents, OpenTradeBaseObject, moTradeExpenseEditorHandler.TradeExpensesSession, moTradingNoteEditorHandler.TradingNotesSession );

            // Seeds the currency view model from the trade's current values before any links are
            // registered.
            TradeWindowHelper.UpdateTradeCurrencyState( CurrencyState.TradeState, TradeObject );

            // Registers dependencies that raise PropertyChanged through RaisePropertyChanged when
            // linked trade properties change.
            TradeWindowHelper.LinkTradeWindowProperties( moPropertyChangedLinks, this );
            TradeWindowBindings.LinkInstrumentAndTicker( moPropertyChangedLinks, this );
            FuturesTradeWindowBinder.LinkTradeWindowProperties( moPropertyChangedLinks, this );
            TradeWindowBindings.LinkInstrumentAndTicker( moPropertyChangedLinks, this );
            TradeWindowBindings.LinkOpenTradeFields( moPropertyChangedLinks, this );
            OpenMarginTradeLinker.LinkOpenMarginTrade( moPropertyChangedLinks, this );
            FuturesTradeWindowBinder.LinkFuturesTickProperties( moPropertyChangedLinks, this );

            // Defaults are applied only after every link is registered.
            TradeWindowHelper.SetDefaultFuturesInstrumentFormula( this );
            TradeWindowBindings.ApplyDefaultAccountAndBrokerage( this );
            FuturesTradeWindowBinder.ApplyDefaultMarketObject( this );

            // Loaded last, so the bindings first read a fully built view model with its defaults
            // already set.
            InitializeComponent();
        }

        /// <summary>
        /// IsTradeExpenseObjectSelected and TickerBaseObjects are computed properties with no
        /// setter. These dependencies make a change to their source property also announce them to
        /// bindings.
        /// </summary>
        public override void InitializePropertyDependencyTree( PropertyDependencyTree<string, string> aoDependencyTree ) {
            base.InitializePropertyDependencyTree( aoDependencyTree );
            this.AddPropertyDependency( aoDependencyTree, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject );
            this.AddPropertyDependency( aoDependencyTree, () => TickerBaseObjects, () => FuturesTickerAsTickerController );
        }

        /// <summary>
        /// When validation fails, CreateTrade shows the errors and the window stays open. On
        /// success, a new-trade window opens another blank entry window, owned by this window's
        /// owner, before closing. An edit window just closes.
        /// </summary>
        private void OnClickOk( Object aoSender, System.Windows.RoutedEventArgs aoRoutedEventArgs ) {
            if ( CreateTrade() ) {
                if ( moOpenTradeSession != null ) {
                    DialogHelper.ShowOwnedDialog( () => new OpenFuturesTradeEntryWindow( PortfolioManagerState, moOpenTradeSession ), Owner );
                }
                Close();
            }
        }

        /// <summary>
        /// Same save as OK, but never opens a follow-up window.
        /// </summary>
        private void OnClickSaveAndClose( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            if ( CreateTrade() ) {
                Close();
            }
        }

        /// <summary>
        /// Closes only when the user answers Yes. This handler does not commit or discard pending
        /// changes itself.
        /// </summary>
        private void OnClickCancel( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            if ( DXMessageBox.Show( this, StringResolver.GetString( -997615468 ), StringResolver.GetString( -997615272 ), MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes ) {
                Close();
            }
        }

        /// <summary>
        /// Both validators run before anything is committed. Their errors are merged, so the user
        /// sees trade and expense problems in one list. Returns true only after the commit.
        /// </summary>
        private bool CreateTrade() {
            var loOpenFuturesTradeValidation = new OpenFuturesTradeObjectValidator( OpenFuturesTradeObject );
            var loTradeExpenseEditorValidation = new TradeExpenseObjectsValidator( TradeObject );
            var loErrors = Errors.Merge( loOpenFuturesTradeValidation.Errors, loTradeExpenseEditorValidation.Errors );
            if ( !loErrors.HasErrors ) {
                // Commits the session provider's unit of work as a whole, not just the trade
                // object.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                return true;
            }
            ValidationHelpers.ShowValidationErrors( this, loErrors );
            return false;
        }

        /// <summary>
        /// Passes the editor's new-value request to the binder, which decides how a typed ticker is
        /// handled.
        /// </summary>
        private void OnProcessNewValue( DependencyObject aoSender, ProcessNewValueEventArgs aoProcessNewValueEventArgs ) {
            FuturesTradeWindowBinder.HandleTickerChangeRequest( this, aoProcessNewValueEventArgs );
        }

        /// <summary>
        /// Delegates to the shared helper, which saves only when the trade passes its checks.
        /// </summary>
        private void OnClickRefresh( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            TradeWindowBindings.SaveTradeIfValid( this );
        }

        private void OnClickAddTradeExpense( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            // Adds a blank expense to the expense session that TradeExpensesSession exposes.
            moTradeExpenseEditorHandler.TradeExpensesSession.CreateObject<TradeExpenseObject>();
        }

        private void OnClickRemoveTradeExpense( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            // The selection must pass validation and the user must confirm before the expense is
            // deleted.
            if ( ValidationHelpers.ValidateTradeExpense( this, SelectedTradeExpenseObject ) ) {
                if ( ValidationHelpers.ConfirmYesNo( this ) ) {
                    moTradeExpenseEditorHandler.TradeExpensesSession.DeleteItem( SelectedTradeExpenseObject );
                }
            }
        }

        private void OnClickAddTradingNote( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            // The note set is taken from the handler before the dialog opens, and the dialog is
            // owned by this window.
            var loTradingNotes = moTradingNoteEditorHandler.GetTradingNoteObjectSet();
            DialogHelper.ShowOwnedDialog( () => new TradingNoteWindow( PortfolioManagerState, loTradingNotes ), this );
        }

        private void OnClickUpdateTradingNote( object aoSender, RoutedEventArgs aoRoutedEventArgs ) {
            if ( ValidationHelpers.ValidateTradingNote( this, SelectedTradingNoteObject ) ) {
                // Editing works on the nested collection for the selected note, not on the note
                // list itself.
                var loTradingNoteLink = moTradingNoteEditorHandler.GetNestedTradingNoteCollection( SelectedTradingNoteObject );
                DialogHelper.ShowOwnedDialog( () => new EditTradingNoteWindow( PortfolioManagerState, loTradingNoteLink ), this );
            }
        }

        private void OnClickRemoveTradingNote( object sender, RoutedEventArgs e ) {
            // The && stops early, so the confirmation prompt is not shown when the selection check
            // fails.
            if ( ValidationHelpers.ValidateTradingNote( this, SelectedTradingNoteObject ) && ValidationHelpers.ConfirmYesNo( this ) ) {
                moTradingNoteEditorHandler.TradingNotesSession.DeleteItem( SelectedTradingNoteObject );
            }
        }

        /// <summary>
        /// Exposes the window as its base type to the shared helpers that receive this window.
        /// </summary>
        public SessionWindowBase                                This                                     => this;

        public IBusinessModelState BusinessModelState {
            get { return moBusinessModelState; }
        }

        public TradeEntryState                                  UserInterfaceState                       => moUserInterfaceState;

        public TradeCurrencyViewModel                           CurrencyState                            => moCurrencyState;

        /// <summary>
        /// This and the other list properties below are fetched from the session on every read;
        /// nothing is cached in the window.
        /// </summary>
        public SortableBindingList<BrokerageFormulaObject>      BrokerageFormulaObjects                  => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;

        public SortableBindingList<AccountObject>               ActiveAccountObjects                     => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<MarketObject>                MarketObjects                            => Session.GetMarketObjectCache().OrdinaryMarketObjects;

        /// <summary>
        /// Setting null restores the fallback to the session's futures collection. A change also
        /// refreshes TickerBaseObjects through the dependency added in
        /// InitializePropertyDependencyTree.
        /// </summary>
        public TickerCollection<FuturesTickerObject, TickerBaseObject> FuturesTickerAsTickerController {
            get { return moFuturesTickerController ?? Session.GetFuturesBaseCollection(); }
            set { this.SetProperty( ref moFuturesTickerController, value, () => this.GetPropertyName( () => FuturesTickerAsTickerController ), new { FuturesTickerAsTickerController } ); }
        }

        /// <summary>
        /// Reads through FuturesTickerAsTickerController, so the session fallback applies when no
        /// controller has been set.
        /// </summary>
        public SortableBindingList<TickerBaseObject>            TickerBaseObjects                        => FuturesTickerAsTickerController.GetTickers().DatabaseModelObjectCollection;

        public SortableBindingList<CurrencyObject>              CurrencyObjects                          => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<TradeGroupObject>            ActiveTradeGroupObjects                  => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        /// <summary>
        /// The same trade instance is exposed here and below under four types, for helpers and
        /// interfaces that expect different base types.
        /// </summary>
        public OpenFuturesTradeObject                           OpenFuturesTradeObject                   => moOpenFuturesTradeObject;

        public OpenMarginTradeBaseObject                        OpenMarginTradeBaseObject                => OpenFuturesTradeObject;

        public OpenTradeBaseObject                              OpenTradeBaseObject                      => OpenFuturesTradeObject;

        public ITradeObject                                     TradeObject                              => OpenFuturesTradeObject;

        /// <summary>
        /// SetProperty stores the value and raises PropertyChanged under the name taken from the
        /// lambda. The same pattern is used by the selection setters below.
        /// </summary>
        public OutputFieldFormulasList                          OutputFieldFormulas {
            get { return moOutputFieldFormulas; }
            set {
                this.SetProperty( ref moOutputFieldFormulas, value, () => this.GetPropertyName( () => OutputFieldFormulas ), new { OutputFieldFormulas } );
            }
        }

        public MarketObject                                     SelectedMarketObject {
            get { return moSelectedMarketObject; }
            set {
                this.SetProperty( ref moSelectedMarketObject, value, () => this.GetPropertyName( () => SelectedMarketObject ), new { SelectedMarketObject } );
            }
        }

        public InstrumentFormulaObject                          SelectedInstrumentFormulaObject {
            get { return moSelectedInstrumentFormulaObject; }
            set {
                this.SetProperty( ref moSelectedInstrumentFormulaObject, value, () => this.GetPropertyName( () => SelectedInstrumentFormulaObject ), new { SelectedInstrumentFormulaObject } );
            }
        }

        public List<InstrumentFormulaObject> InstrumentFormulaObjects {
            get {
                // The first read queries the futures instrument formulas through the unit of work.
                // Later reads return the same list, so formulas added afterwards do not appear
                // while this window is open.
                return moInstrumentFormulaObjects ?? ( moInstrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>( InstrumentFormulaCache.QueryByInstrumentType( Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Futures ) ) );
            }
        }

        public IObjectRepository<TradeExpenseObject>            TradeExpensesSession                     => moTradeExpenseEditorHandler.TradeExpensesSession;

        public TradeExpenseObject                               SelectedTradeExpenseObject {
            get { return moSelectedTradeExpenseObject; }
            set { this.SetProperty( ref moSelectedTradeExpenseObject, value, () => this.GetPropertyName( () => SelectedTradeExpenseObject ), new { SelectedTradeExpenseObject } ); }
        }

        /// <summary>
        /// Computed on every read; bindings learn of changes through the dependency on
        /// SelectedTradeExpenseObject.
        /// </summary>
        public Boolean                                          IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

        public IObjectRepository<TradingNoteObject>             TradingNotesSession                      => moTradingNoteEditorHandler.TradingNotesSession;

        /// <summary>
        /// Read by the update and remove note handlers; null means no note is selected, which
        /// ValidateTradingNote checks.
        /// </summary>
        public TradingNoteObject                                SelectedTradingNoteObject {
            get { return moSelectedTradingNoteObject; }
            set {
                this.SetProperty( ref moSelectedTradingNoteObject, value, () => this.GetPropertyName( () => SelectedTradingNoteObject ), new { SelectedTradingNoteObject } );
            }
        }
    }
}
