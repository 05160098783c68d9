/*
 * A window for entering a trade that closes an existing open share trade. The constructor creates
 * the close trade from the open trade through the given repository. It builds the sell-quantity
 * list, the expense and note sessions and a change log writer around that trade, then links
 * property-changed notifications before loading the XAML. The expense and note buttons add and
 * delete items in their own sessions, and deletions need both validation and a yes/no
 * confirmation. Saving validates the close trade and its expenses together and only commits the
 * unit of work when no errors result; Cancel closes after a confirmation, and that handler commits
 * nothing itself.
 */
using PropertyChangedLinker = PortfolioManager.Util.PropertyChangedLinker;
namespace Views
{
  using DevExpress.Xpf.Core;
  using PortfolioManager.BusinessModel;
  using PortfolioManager.BusinessModel.UserSellQuantity;
  using PortfolioManager.DatabaseModel;
  using PortfolioManager.DatabaseModel.TradingNote;
  using PortfolioManager.UI.Window.Trade.Entry.Common;
  using PortfolioManager.Util;
  using PortfolioManager.Validation.Validator.DatabaseModel;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows;

  /// <content>
  ///   This partial class is provides the code for closing shares.
  /// </content>
  [ViewName("NewCloseShareTrade")]
  public sealed partial class CloseShareTradeWindow2 : SessionWindowBase, ITradeEntryView, ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
  {
    #region Fields

    /// <summary>
    /// Repository supplied by the caller; it also provides the unit-of-work provider handed to the
    /// base window, and the new close trade is created inside it.
    /// </summary>
    private readonly IObjectRepository<CloseTradeBaseObject> closeTradesSession;

    private readonly TradeExpenseSessions tradeExpenseSessions;

    private readonly TradingNoteListProvider tradingNoteListProvider;

    /// <summary>
    /// Built over the close-trade repository plus the expense and note sessions, so all three are
    /// covered by the same writer.
    /// </summary>
    private readonly ChangeLogWriter<CloseTradeBaseObject> changeLogWriter;

    /// <summary>
    /// Collects the property links set up in the constructor; each linked change is raised through
    /// RaisePropertyChanged.
    /// </summary>
    private readonly PropertyChangedLinker.PropertyChangedLinks propertyChangedLinks;

    private readonly IBusinessModelState businessModelState;

    private readonly TradeEntryState userInterfaceState;

    private readonly TradeCurrencyViewModel currencyState;

    /// <summary>
    ///   Holds the selected financial instrument formula.
    /// </summary>
    private InstrumentFormulaObject selectedInstrumentFormulaObject;

    /// <summary>
    ///   The instrument formulas.
    /// </summary>
    private List<InstrumentFormulaObject> instrumentFormulaObjects;

    /// <summary>
    ///   Holds the output field formulas.
    /// </summary>
    private OutputFieldFormulasList outputFieldFormulas;

    /// <summary>
    ///   Holds the close share trade object.
    /// </summary>
    private readonly CloseShareTradeObject closeShareTradeObject;

    /// <summary>
    ///   Holds the open share trade object.
    /// </summary>
    private readonly OpenShareTradeObject openShareTradeObject;

    /// <summary>
    ///   Holds the user sell quantity list.
    /// </summary>
    private readonly UserSellQuantitiesList userSellQuantitiesList;

    /// <summary>
    ///   Holds the selected trade expense object.
    /// </summary>
    private TradeExpenseObject selectedTradeExpenseObject;

    /// <summary>
    ///   Holds the selected trading note.
    /// </summary>
    private TradingNoteObject selectedTradingNoteObject;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="CloseShareTradeWindow2" /> class.
    /// </summary>
    /// <param name="portfolioManagerState"> The portfolio manager state. </param>
    /// <param name="closeShareTradeObjectsSession"> The close share trade objects to work with. </param>
    /// <param name="openShareTradeObject">
    ///   The open trade.
    /// </param>
    public CloseShareTradeWindow2(ViewContext2 portfolioManagerState, IObjectRepository<CloseTradeBaseObject> closeShareTradeObjectsSession, OpenShareTradeObject openShareTradeObject) : base(portfolioManagerState, closeShareTradeObjectsSession.GetUnitOfWorkProvider())
    {
      // Must be built before the sell-quantity list below, which reads it through
      // BusinessModelState.
      businessModelState = new BusinessModelContext(portfolioManagerState, Session.GetSessionProvider());
      propertyChangedLinks = new PropertyChangedLinker.PropertyChangedLinks(RaisePropertyChanged);
      closeTradesSession = closeShareTradeObjectsSession;
      this.openShareTradeObject = openShareTradeObject;
      // Creates the close trade tied to the open trade; the expense, note and change-log setup
      // below all read it, so this step has to come first.
      closeShareTradeObject = CloseTradesRepository.CreateCloseShareTrade(closeShareTradeObjectsSession, openShareTradeObject);
      // The list is tied to the open trade and uses the close-trade assignment strategy from the
      // user's portfolio settings.
      userSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState, AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, openShareTradeObject);
      tradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseShareTradeObject);
      tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseShareTradeObject);
      // Receives the expense and note sessions, so it can only be created after the two lines
      // above.
      changeLogWriter = CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(Session.UserObject, closeShareTradeObjectsSession, CloseTradeBaseObject, tradeExpenseSessions.TradeExpensesSession, tradingNoteListProvider.TradingNotesSession);
      userInterfaceState = new TradeEntryState();
      currencyState = new TradeCurrencyViewModel();
      // Fills the currency state from the close trade before any property links exist.
      TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
      TradeWindowHelper.LinkTradeWindowProperties(propertyChangedLinks, this);
      TradeWindowService.LinkSelectedInstrument(propertyChangedLinks, this);
      TradeWindowService.LinkTradeValues(propertyChangedLinks, this);
      // Runs after linking and before InitializeComponent, so the default share formula is already
      // set when the XAML bindings are first read.
      TradeWindowHelper.SetDefaultShareInstrumentFormula(this);
      InitializeComponent();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gives helpers and services that take the window through its interfaces access to it as a
    /// SessionWindowBase.
    /// </summary>
    public SessionWindowBase This
    {
      get { return this; }
    }

    public IBusinessModelState BusinessModelState
    {
      get { return businessModelState; }
    }

    public TradeEntryState UserInterfaceState
    {
      get { return userInterfaceState; }
    }

    public TradeCurrencyViewModel CurrencyState
    {
      get { return currencyState; }
    }

    public SortableBindingList<AccountObject> ActiveAccountObjects
    {
      // Read from the session on every access rather than cached in a field.
      get { return Session.GetAccountListModel().ActiveAccountObjects; }
    }

    public SortableBindingList<CurrencyObject> CurrencyObjects
    {
      get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; }
    }

    public InstrumentFormulaObject SelectedInstrumentFormulaObject
    {
      get { return selectedInstrumentFormulaObject; }
      // SetProperty receives the property name through a helper delegate rather than a literal
      // string.
      set { this.SetProperty(ref selectedInstrumentFormulaObject, value, GetSelectedInstrumentFormulaObjectName, new { SelectedInstrumentFormulaObject }); }
    }

    public List<InstrumentFormulaObject> InstrumentFormulaObjects
    {
      get
      {
        // Loaded lazily: the first read queries the share formulas from the current unit of work,
        // and later reads return the same list.
        if (instrumentFormulaObjects == null)
        {
          instrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.Share));
        }

        return instrumentFormulaObjects;
      }
    }

    public OutputFieldFormulasList OutputFieldFormulas
    {
      get { return outputFieldFormulas; }
      set { this.SetProperty(ref outputFieldFormulas, value, GetOutputFieldFormulasName, new { OutputFieldFormulas }); }
    }

    public CloseShareTradeObject CloseShareTradeObject
    {
      get { return closeShareTradeObject; }
    }

    /// <summary>
    /// Each base-typed or interface property below returns the same underlying open or close trade
    /// instance as its typed counterpart.
    /// </summary>
    public CloseTradeBaseObject CloseTradeBaseObject
    {
      get { return CloseShareTradeObject; }
    }

    public OpenShareTradeObject OpenShareTradeObject
    {
      get { return openShareTradeObject; }
    }

    public OpenTradeBaseObject OpenTradeBaseObject
    {
      get { return OpenShareTradeObject; }
    }

    public ITradeObject TradeObject
    {
      get { return CloseShareTradeObject; }
    }

    public UserSellQuantitiesList UserSellQuantitiesList
    {
      get { return userSellQuantitiesList; }
    }

    public IObjectRepository<TradeExpenseObject> TradeExpensesSession
    {
      get { return tradeExpenseSessions.TradeExpensesSession; }
    }

    public TradeExpenseObject SelectedTradeExpenseObject
    {
      get { return selectedTradeExpenseObject; }
      set { this.SetProperty(ref selectedTradeExpenseObject, value, GetSelectedTradeExpenseObjectName, new { SelectedTradeExpenseObject }); }
    }

    /// <summary>
    /// Derived from the selection; the dependency registered in InitializePropertyDependencyTree
    /// makes a change of SelectedTradeExpenseObject also notify this property.
    /// </summary>
    public bool IsTradeExpenseObjectSelected
    {
      get { return SelectedTradeExpenseObject != null; }
    }

    public IObjectRepository<TradingNoteObject> TradingNotesSession
    {
      get { return tradingNoteListProvider.TradingNotesSession; }
    }

    public TradingNoteObject SelectedTradingNoteObject
    {
      get { return selectedTradingNoteObject; }
      set { this.SetProperty(ref selectedTradingNoteObject, value, GetSelectedTradingNoteObjectName, new { SelectedTradingNoteObject }); }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Initializes the property dependency tree.
    /// </summary>
    /// <param name="propertyDependencies">The property dependencies.</param>
    public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencies)
    {
      base.InitializePropertyDependencyTree(propertyDependencies);
      // For example, selecting an expense row sets SelectedTradeExpenseObject, and through this
      // dependency bindings on IsTradeExpenseObjectSelected see it flip from false to true.
      this.AddPropertyDependency<bool, TradeExpenseObject>(propertyDependencies, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
    }

    #endregion

    #region Methods

    private void UserSellQuantityEdit_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      // Opens the sell-quantity editor as a dialog owned by this window; the factory passes it the
      // same list instance that Save validates and applies.
      DialogHelper.ShowOwnedDialog(CreateUserSellQuantitiesWindow, this);
    }

    private void ReviewButton_Click(object sender, RoutedEventArgs e)
    {
      // Review is handed entirely to the trade window service together with this window.
      TradeWindowService.SubmitCloseTrade(this);
    }

    private void AddExpenseButton_Click(object sender, RoutedEventArgs e)
    {
      // Adds a new expense to the expense session scoped to this close trade; nothing is validated
      // at this point.
      tradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
    }

    private void RemoveExpenseButton_Click(object sender, RoutedEventArgs e)
    {
      // The selection is validated first, and the item is deleted only when that passes and the
      // user then confirms.
      if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
      {
        if (ValidationHelpers.ConfirmYesNo(this))
        {
          tradeExpenseSessions.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }
      }
    }

    private void EditNoteButton_Click(object sender, RoutedEventArgs e)
    {
      if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
      {
        // The collection for the selected note is fetched before the dialog is created and handed
        // to it for editing.
        var noteSelector = tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
        DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, noteSelector), this);
      }
    }

    private void AddNoteButton_Click(object sender, RoutedEventArgs e)
    {
      var tradingNotes = tradingNoteListProvider.GetTradingNoteObjectSet();
      // The note set is obtained once and passed to the new-note dialog, which is owned by this
      // window.
      DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
    }

    private void RemoveNoteButton_Click(object sender, RoutedEventArgs e)
    {
      // Same order as for expenses: the selection is validated, the user confirms, and only then
      // is the note deleted from its session.
      if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
      {
        if (ValidationHelpers.ConfirmYesNo(this))
        {
          tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }
      }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      // Closes only on Yes; any other answer leaves the window and the unsaved trade open.
      if (
        DXMessageBox.Show(
          this,
          "Möchten Sie den Trade löschen?", "BESTÄTIGUNG", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
        MessageBoxResult.Yes)
      {
        Close();
      }
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      // The validator checks the close trade against the sell quantities the user entered.
      var closeShareTradeObjectsValidator = new CloseShareTradeObjectValidator(CloseShareTradeObject, UserSellQuantitiesList);

      var tradeExpensesObjectsValidator = new TradeExpenseObjectsValidator(TradeObject);

      // Both validators' errors are merged so the user sees every problem in one message instead
      // of one validator at a time.
      var validationResult = Errors.Merge(new IReadOnlyErrors[] { closeShareTradeObjectsValidator.Errors, tradeExpensesObjectsValidator.Errors });

      if (!validationResult.HasErrors)
      {
        // Sell quantities are written onto the close trade only after validation passes and before
        // the commit, so they are part of the committed changes.
        CloseTradesRepository.ApplySellQuantities(CloseShareTradeObject, UserSellQuantitiesList);
        Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        Close();
      }
      else
      {
        // On errors nothing is applied or committed and the window stays open for correction.
        ValidationHelpers.ShowValidationErrors(this, validationResult);
      }
    }

    private Window CreateUserSellQuantitiesWindow()
    {
      return new UserSellQuantitiesWindow(UserSellQuantitiesList);
    }

    /// <summary>
    /// These helpers supply the property names used by the SetProperty setters above, taken from
    /// lambda expressions rather than string literals.
    /// </summary>
    private string GetSelectedInstrumentFormulaObjectName()
    {
      return this.GetPropertyName(() => SelectedInstrumentFormulaObject);
    }

    private string GetOutputFieldFormulasName()
    {
      return this.GetPropertyName(() => OutputFieldFormulas);
    }

    private string GetSelectedTradeExpenseObjectName()
    {
      return this.GetPropertyName(() => SelectedTradeExpenseObject);
    }

    private string GetSelectedTradingNoteObjectName()
    {
      return this.GetPropertyName(() => SelectedTradingNoteObject);
    }

    #endregion
  }
}
