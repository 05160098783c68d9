/*
 * A window for closing a share margin trade against an existing open share margin trade. The
 * constructor builds a new close-trade object from the open trade, sets up sessions for trade
 * expenses and trading notes, creates a change-log writer over them, and links property-change
 * notifications before the XAML is loaded. Button handlers add or remove expenses and notes, open
 * the sell-quantity and note dialogs, and pass submission to TradeWindowService. OK validates the
 * close trade with its sell quantities and expenses, applies the quantities, commits the unit of
 * work and closes; Cancel closes after a confirmation without committing anything itself.
 */
#region using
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

using DevExpress.Xpf.Core;

#endregion

namespace Views
{
  /// <summary>
  /// Interaction logic for CloseShareMarginTradeWindow.xaml
  /// </summary>
  [ViewName("NewCloseShareMarginTrade")]
  public sealed partial class CloseShareMarginTradeWindow : SessionWindowBase, IShareMarginTradeWindow, IMarginTradeWindow, ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
  {
    #region Private fields

    private readonly IObjectRepository<CloseTradeBaseObject> _closeTradesSession;
    private readonly TradeExpenseSessions _tradeExpenseSessions;
    private readonly TradingNoteListProvider _tradingNoteListProvider;
    private readonly ChangeLogWriter<CloseTradeBaseObject> _changeLogWriter;
    /// <summary>
    /// Forwards linked property changes to RaisePropertyChanged, so a change to one property can
    /// also raise notifications for the properties tied to it.
    /// </summary>
    private readonly PropertyChangedLinks changedLinks;
    private InstrumentFormulaObject _selectedInstrumentFormulaObject;
    private List<InstrumentFormulaObject> _instrumentFormulaObjects;
    private OutputFieldFormulasList _outputFieldFormulas;
    private readonly CloseShareMarginTradeObject _closeShareMarginTradeObject;
    private readonly OpenShareMarginTradeObject _openShareMarginTradeObject;
    private readonly UserSellQuantitiesList _userSellQuantitiesList;
    private TradeExpenseObject _selectedTradeExpenseObject;
    private TradingNoteObject _selectedTradingNoteObject;

    #endregion

    #region Constructors

    /// <summary>
    /// The base constructor receives the unit-of-work provider taken from closeTradesSession, so
    /// Session reads from that same unit of work. BusinessModelState and everything below depend on
    /// Session.
    /// </summary>
    public CloseShareMarginTradeWindow(ViewContext2 parentWindow, IObjectRepository<CloseTradeBaseObject> closeTradesSession, OpenShareMarginTradeObject openShareMarginTradeObject) : base(parentWindow, closeTradesSession.GetUnitOfWorkProvider())
    {
      BusinessModelState = new BusinessModelContext(parentWindow, Session.GetSessionProvider());

      changedLinks = new PropertyChangedLinks(RaisePropertyChanged);

      _closeTradesSession = closeTradesSession;
      _openShareMarginTradeObject = openShareMarginTradeObject;
      // Must be assigned before the expense and note providers, because the
      // CloseShareMarginTradeObject property used there just returns this field.
      _closeShareMarginTradeObject = CloseTradesRepository.CreateCloseShareMarginTrade(closeTradesSession, openShareMarginTradeObject);
      // Sell quantities are tied to the open trade and use the assignment strategy from the user's
      // settings. OK later checks these quantities and copies them onto the close trade.
      _userSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState, AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, openShareMarginTradeObject);

      _tradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseShareMarginTradeObject);
      _tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseShareMarginTradeObject);

      // Built after both providers, because it takes their expense and note sessions along with
      // the close-trade session.
      _changeLogWriter =
        CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(
          Session.UserObject,
          closeTradesSession,
          CloseTradeBaseObject,
          _tradeExpenseSessions.TradeExpensesSession,
          _tradingNoteListProvider.TradingNotesSession);

      UserInterfaceState = new TradeEntryState();
      CurrencyState = new TradeCurrencyViewModel();


      // Needs CurrencyState from the line above; TradeObject is the close trade created in this
      // constructor.
      TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);

      // The links and the default instrument formula are set before InitializeComponent, so the
      // window's properties and notifications are ready when the XAML loads.
      TradeWindowHelper.LinkTradeWindowProperties(changedLinks, this);
      TradeWindowService.LinkSelectedInstrument(changedLinks, this);
      TradeWindowService.LinkTradeValues(changedLinks, this);
      TradeWindowHelper.SetDefaultShareMarginInstrumentFormula(this);

      InitializeComponent();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// IsTradeExpenseObjectSelected has no setter and cannot raise its own change. This dependency
    /// ties it to SelectedTradeExpenseObject, so a new selection also refreshes the flag.
    /// </summary>
    public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree)
    {
      base.InitializePropertyDependencyTree(dependencyTree);
      this.AddPropertyDependency(dependencyTree, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
    }

    #endregion

    #region Event handler

    private void BtnSellQuantitiesClick(object sender, RoutedEventArgs e)
    {
      DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(UserSellQuantitiesList), this);
    }

    private void BtnSubmitCloseTradeClick(object sender, RoutedEventArgs e)
    {
      TradeWindowService.SubmitCloseTrade(this);
    }

    private void BtnExpenseAdd(object sender, RoutedEventArgs e)
    {
      // The new expense exists only in the expense session until OK commits the unit of work.
      _tradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
    }

    private void BtnExpenseRemove(object sender, RoutedEventArgs e)
    {
      // Deletion requires a valid selection and a Yes answer; if either check fails, nothing
      // changes.
      if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
      {
        if (ValidationHelpers.ConfirmYesNo(this))
        {
          _tradeExpenseSessions.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
        }
      }
    }

    private void BtnNoteAdd(object sender, RoutedEventArgs e)
    {
      // The dialog receives the whole note set, so a note added there ends up in this trade's
      // notes.
      var tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();

      DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
    }

    private void BtnNoteEdit(object sender, RoutedEventArgs e)
    {
      if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
      {
        // Editing works on a nested collection built for the selected note, not on the note object
        // itself.
        var tradingNote = _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);

        DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNote), this);
      }
    }

    private void BtnNoteRemove(object sender, RoutedEventArgs e)
    {
      if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
      {
        if (ValidationHelpers.ConfirmYesNo(this))
        {
          _tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }
      }
    }

    private void BtnCancelClick(object sender, RoutedEventArgs e)
    {
      // Closing here skips CommitChanges, so pending edits in the session are not saved by this
      // window.
      if (DXMessageBox.Show(this, "Do you want to close this window and discard all changes?", "Discard changes?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
      {
        Close();
      }
    }

    private void BtnOkClick(object sender, RoutedEventArgs e)
    {
      var closeShareMarginTradeObjectValidator = new CloseShareMarginTradeObjectValidator(CloseShareMarginTradeObject, UserSellQuantitiesList);
      var tradeExpenseObjectsValidator = new TradeExpenseObjectsValidator(TradeObject);
      // Errors from both validators are merged, so one dialog shows all problems at once.
      var errors = Errors.Merge(closeShareMarginTradeObjectValidator.Errors, tradeExpenseObjectsValidator.Errors);
      
      if (!errors.HasErrors)
      {
        // Sell quantities are applied before the commit so that they are saved with the close
        // trade. If validation fails, the window stays open and nothing is saved.
        CloseTradesRepository.ApplySellQuantities(CloseShareMarginTradeObject, UserSellQuantitiesList);
        Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        Close();
      }
      else
      {
        ValidationHelpers.ShowValidationErrors(this, errors);
      }
    }

    #endregion

    #region Implemented interfaces

    /// <summary>
    /// Returns the window as SessionWindowBase, so shared helpers that only receive the interface
    /// can still reach the window.
    /// </summary>
    public SessionWindowBase This => this;

    public IBusinessModelState BusinessModelState { get; private set; }

    public TradeEntryState UserInterfaceState { get; private set; }

    public TradeCurrencyViewModel CurrencyState { get; private set; }

    public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

    public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

    public InstrumentFormulaObject SelectedInstrumentFormulaObject
    {
      get { return _selectedInstrumentFormulaObject; }
      // SetProperty stores the value and raises the change notification under the name taken from
      // the lambda.
      set { SetProperty(ref _selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject }); }
    }

    public List<InstrumentFormulaObject> InstrumentFormulaObjects
    {
      get
      {
        // The query uses the unit of work from Session, so the result comes from the same session
        // as the trade being edited.
        if (_instrumentFormulaObjects == null)
        {
          // Queried once for share margin instruments and cached. Later calls return the same collection
          // even if formulas change in the database.
          _instrumentFormulaObjects = InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.ShareMargin).AsReusable();
        }
        return _instrumentFormulaObjects;
      }
    }

    public OutputFieldFormulasList OutputFieldFormulas
    {
      get { return _outputFieldFormulas; }
      // OutputFieldFormulas has no backing value until something assigns it; until then the getter
      // returns null.
      set { SetProperty(ref _outputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas }); }
    }

    public CloseShareMarginTradeObject CloseShareMarginTradeObject => _closeShareMarginTradeObject;

    /// <summary>
    /// The close-trade properties all return the same close share margin trade object, typed as its
    /// base types for the different trade-window interfaces.
    /// </summary>
    public CloseMarginTradeBaseObject CloseMarginTradeBaseObject => CloseShareMarginTradeObject;

    public CloseTradeBaseObject CloseTradeBaseObject => CloseShareMarginTradeObject;

    public ITradeObject TradeObject => CloseShareMarginTradeObject;

    public OpenShareMarginTradeObject OpenShareMarginTradeObject => _openShareMarginTradeObject;

    /// <summary>
    /// The open-trade properties likewise all return the one open trade passed to the constructor.
    /// </summary>
    public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => OpenShareMarginTradeObject;

    public OpenTradeBaseObject OpenTradeBaseObject => OpenShareMarginTradeObject;

    public UserSellQuantitiesList UserSellQuantitiesList => _userSellQuantitiesList;

    public IObjectRepository<TradeExpenseObject> TradeExpensesSession => _tradeExpenseSessions.TradeExpensesSession;

    public TradeExpenseObject SelectedTradeExpenseObject
    {
      get { return _selectedTradeExpenseObject; }
      set { SetProperty(ref _selectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject }); }
    }

    /// <summary>
    /// Computed on every read; change notifications come through the dependency added in
    /// InitializePropertyDependencyTree.
    /// </summary>
    public bool IsTradeExpenseObjectSelected => SelectedTradeExpenseObject != null;

    public IObjectRepository<TradingNoteObject> TradingNotesSession => _tradingNoteListProvider.TradingNotesSession;

    public TradingNoteObject SelectedTradingNoteObject
    {
      get { return _selectedTradingNoteObject; }
      // BtnNoteEdit and BtnNoteRemove validate this selection before they use it.
      set { SetProperty(ref _selectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject }); }
    }

    #endregion
  }
}
