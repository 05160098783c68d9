/*
 * Hosts the window for closing a share margin trade, built around the close trade currently
 * selected in the given model source. The constructor derives everything else from that trade: the
 * first open trade, the sell-quantity list, and the expense and trading-note sessions. It then
 * wires property-change links and the default instrument formula before the XAML is loaded.
 * Buttons add or remove expenses and notes and open dialogs that share this window's lists. Saving
 * validates the trade and its expenses, refreshes sell quantities and commits the session's unit
 * of work, while cancelling only closes after a yes answer.
 */
namespace Views
{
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

	/// <summary>
	///     Interaktionslogik für CloseShareMarginTradeWindow.xaml
	/// </summary>
	[ViewName("EditCloseShareMarginTrade")]
	public sealed partial class CloseShareMarginTradeWindow2 : SessionWindowBase, IShareMarginTradeWindow, IMarginTradeWindow, ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// Every trade-object property below reads the selected item through this source on each
		/// access, so it must be assigned before any of them is used.
		/// </summary>
		private readonly IModelObjectSource<CloseTradeBaseObject> closeTradeSource;

		private readonly TradeExpenseSessions tradeExpenseSessions;
		private readonly TradingNoteListProvider tradingNoteListProvider;
		private readonly ChangeLogWriter<CloseTradeBaseObject> changeLogWriter;
		private readonly PropertyChangedLinks propertyChangedLinks;
		private readonly IBusinessModelState businessModelState;
		private readonly TradeEntryState tradeInputState;
		private readonly TradeCurrencyViewModel currencyState;
		private InstrumentFormulaObject selectedInstrumentFormulaObject;
		private List<InstrumentFormulaObject> instrumentFormulaObjects;
		private OutputFieldFormulasList outputFieldFormulas;
		/// <summary>
		/// Captured once in the constructor, unlike the close-trade properties, which re-read the
		/// source each time; a later change of selected item does not update it.
		/// </summary>
		private readonly OpenShareMarginTradeObject openShareMarginTradeObject;
		/// <summary>
		/// One instance is shared by the sell-quantities dialog, the save validator and the
		/// sell-quantity refresh, so edits made in the dialog are what save checks and applies.
		/// </summary>
		private readonly UserSellQuantitiesList userSellQuantitiesList;
		private TradeExpenseObject selectedTradeExpenseObject;
		private TradingNoteObject selectedTradingNoteObject;

		public CloseShareMarginTradeWindow2(ViewContext2 viewContext, IModelObjectSource<CloseTradeBaseObject> closeTradeSource)
		 : base(viewContext, closeTradeSource.GetUnitOfWorkProvider())
		{
			// Must precede the sell-quantity list, which takes BusinessModelState as an argument.
			this.businessModelState = new BusinessModelContext(viewContext, Session.GetSessionProvider());
			this.propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
			// Assigned before the next line, because CloseShareMarginTradeObject casts
			// closeTradeSource.SelectedItem() and would otherwise dereference a null field.
			this.closeTradeSource = closeTradeSource;
			this.openShareMarginTradeObject = CloseShareMarginTradeObject.FirstOpenShareMarginTradeObject;
			// The assignment strategy is read from the user settings once here; a settings change
			// while the window is open does not affect this list.
			this.userSellQuantitiesList = new UserSellQuantitiesList(BusinessModelState, AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType, CloseTradeBaseObject);
			this.tradeExpenseSessions = new TradeExpenseSessions(Session.GetSessionProvider(), false, CloseShareMarginTradeObject);
			this.tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), false, CloseShareMarginTradeObject);
			// Needs the expense and note sessions from lines 69 and 70, so those two lines must
			// come first.
			this.changeLogWriter = CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(Session.UserObject, closeTradeSource, CloseTradeBaseObject, this.tradeExpenseSessions.TradeExpensesSession, this.tradingNoteListProvider.TradingNotesSession);
			// Both state objects are created before the currency update and
			// UpdateUserInterfaceState below, which read them through CurrencyState and
			// UserInterfaceState.
			this.tradeInputState = new TradeEntryState();
			this.currencyState = new TradeCurrencyViewModel();
			TradeWindowHelper.UpdateTradeCurrencyState(CurrencyState.TradeState, TradeObject);
			// The links registered here and in the next two calls forward changes to
			// RaisePropertyChanged through propertyChangedLinks.
			TradeWindowHelper.LinkTradeWindowProperties(this.propertyChangedLinks, this);
			TradeWindowService.LinkSelectedInstrument(this.propertyChangedLinks, this);
			TradeWindowService.LinkTradeValues(this.propertyChangedLinks, this);
			// Runs after the links are registered, so any property it sets is seen by them.
			TradeWindowHelper.SetDefaultShareMarginInstrumentFormula(this);
			TradeUserInterfaceRules.UpdateUserInterfaceState(CurrencyState, UserInterfaceState);
			// Runs last, after every field that the bound properties read has been set.
			InitializeComponent();
		}

		public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyMultiMap)
		{
			base.InitializePropertyDependencyTree(propertyDependencyMultiMap);
			// IsTradeExpenseObjectSelected is computed from SelectedTradeExpenseObject and has no
			// setter of its own, so this dependency is what ties its notification to changes of
			// the selection.
			AddPropertyDependency(propertyDependencyMultiMap, () => IsTradeExpenseObjectSelected, () => SelectedTradeExpenseObject);
		}

		/// <summary>
		/// Exposes the window as its base type for helpers that take the window interfaces.
		/// </summary>
		public SessionWindowBase This => this;

		/// <summary>
		///     Gets the businessModelState.
		/// </summary>
		public IBusinessModelState BusinessModelState => this.businessModelState;

		public TradeEntryState UserInterfaceState => this.tradeInputState;
		public TradeCurrencyViewModel CurrencyState => this.currencyState;

		/// <summary>
		///     Gets all database Accounts.
		/// </summary>
		public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

		public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

		/// <summary>
		///     Gets and sets the selected InstrumentFormulaObject.
		/// </summary>
		public InstrumentFormulaObject SelectedInstrumentFormulaObject
		{
			get => this.selectedInstrumentFormulaObject;
			set => this.SetProperty(ref this.selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new { SelectedInstrumentFormulaObject });
		}

		/// <summary>
		///     Gets all InstrumentFormulaObjects.
		/// </summary>
		public List<InstrumentFormulaObject> InstrumentFormulaObjects
		{
			get
			{
				// Loaded on first access and then kept for the life of the window. Formulas added
				// later are not picked up, and only share-margin-type formulas are queried.
				if (this.instrumentFormulaObjects == null)
				{
					// The unit of work comes from the session provider, the same one
					// ButtonSaveClick commits.
					this.instrumentFormulaObjects = CollectionExtensions.AsReusable<InstrumentFormulaObject>(InstrumentFormulaCache.QueryByInstrumentType(Session.GetSessionProvider().GetUnitOfWork(), false, InstrumentType.ShareMargin));
				}

				return this.instrumentFormulaObjects;
			}
		}

		public OutputFieldFormulasList OutputFieldFormulas
		{
			get => this.outputFieldFormulas;
			set => this.SetProperty(ref this.outputFieldFormulas, value, () => this.GetPropertyName(() => OutputFieldFormulas), new { OutputFieldFormulas });
		}

		/// <summary>
		///     Gets the share trade object.
		/// </summary>
		public CloseShareMarginTradeObject CloseShareMarginTradeObject => (CloseShareMarginTradeObject) this.closeTradeSource.SelectedItem();

		/// <summary>
		///     Gets the margin trade base object.
		/// </summary>
		public CloseMarginTradeBaseObject CloseMarginTradeBaseObject => this.CloseShareMarginTradeObject;

		/// <summary>
		///     Gets the trade base object.
		/// </summary>
		public CloseTradeBaseObject CloseTradeBaseObject => this.CloseShareMarginTradeObject;

		/// <summary>
		///     Gets the trade object.
		/// </summary>
		public ITradeObject TradeObject => this.CloseShareMarginTradeObject;

		/// <summary>
		///     Gets the open share trade object.
		/// </summary>
		public OpenShareMarginTradeObject OpenShareMarginTradeObject => this.openShareMarginTradeObject;

		/// <summary>
		///     Gets the open margin trade base object.
		/// </summary>
		public OpenMarginTradeBaseObject OpenMarginTradeBaseObject => this.OpenShareMarginTradeObject;

		/// <summary>
		///     Gets the open trade base object.
		/// </summary>
		public OpenTradeBaseObject OpenTradeBaseObject => this.OpenShareMarginTradeObject;

		/// <summary>
		///     Gets the user sell quantities list.
		/// </summary>
		public UserSellQuantitiesList UserSellQuantitiesList => this.userSellQuantitiesList;

		/// <summary>
		///     Gets all trade expenses.
		/// </summary>
		public IObjectRepository<TradeExpenseObject> TradeExpensesSession => this.tradeExpenseSessions.TradeExpensesSession;

		/// <summary>
		///     Gets and sets the selected TradeExpenseObject.
		/// </summary>
		public TradeExpenseObject SelectedTradeExpenseObject
		{
			get => this.selectedTradeExpenseObject;
			set => this.SetProperty(ref this.selectedTradeExpenseObject, value, () => this.GetPropertyName(() => SelectedTradeExpenseObject), new { SelectedTradeExpenseObject });
		}

		/// <summary>
		///     Gets the IsTradeExpenseObjectSelected.
		/// </summary>
		public bool IsTradeExpenseObjectSelected => this.SelectedTradeExpenseObject != null;

		/// <summary>
		///     Gets all trading notes.
		/// </summary>
		public IObjectRepository<TradingNoteObject> TradingNotesSession => this.tradingNoteListProvider.TradingNotesSession;

		/// <summary>
		///     Gets and sets the selected TradingNoteObject.
		/// </summary>
		public TradingNoteObject SelectedTradingNoteObject
		{
			get => this.selectedTradingNoteObject;
			set => this.SetProperty(ref this.selectedTradingNoteObject, value, () => this.GetPropertyName(() => SelectedTradingNoteObject), new { SelectedTradingNoteObject });
		}

		/// <summary>
		/// The dialog is owned by this window and gets the same UserSellQuantitiesList instance, so
		/// its changes stay in effect for save.
		/// </summary>
		private void InstrumentButtonEditDefaultButtonClick(object sender, RoutedEventArgs routedEventArgs)
		{
			DialogHelper.ShowOwnedDialog(() => new UserSellQuantitiesWindow(this.UserSellQuantitiesList), this);
		}

		/// <summary>
		/// This submit path goes through TradeWindowService and is separate from ButtonSaveClick's
		/// validate-and-commit sequence.
		/// </summary>
		private void SubmitCloseTradeButtonClick(object sender, RoutedEventArgs routedEventArgs)
		{
			TradeWindowService.SubmitCloseTrade(this);
		}

		private void AddTradeExpenseButton(object sender, RoutedEventArgs routedEventArgs)
		{
			// The new expense is not validated here; TradeExpenseObjectsValidator checks expenses
			// when saving.
			this.tradeExpenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>();
		}

		private void RemoveTradeExpenseButton(object sender, RoutedEventArgs routedEventArgs)
		{
			// Deletion needs both the selection check to pass and a yes answer; if either fails,
			// nothing changes.
			if (ValidationHelpers.ValidateTradeExpense(this, SelectedTradeExpenseObject))
			{
				if (ValidationHelpers.ConfirmYesNo(this))
				{
					this.tradeExpenseSessions.TradeExpensesSession.DeleteItem(SelectedTradeExpenseObject);
				}
			}
		}

		private void AddTradingNoteObject(object sender, RoutedEventArgs routedEventArgs)
		{
			// The note set is fetched before the dialog opens and passed to it, so notes the
			// dialog adds go into this provider's set.
			IModelHolder<TradingNoteObject> tradingNotes = this.tradingNoteListProvider.GetTradingNoteObjectSet();
			DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
		}

		private void StartEditTradingNoteObject(object sender, RoutedEventArgs routedEventArgs)
		{
			if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
			{
				// The dialog edits the selected note through the collection nested under it.
				IModelCollection<TradingNoteObject, TradingNoteObject> tradingNoteLink = this.tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
				DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
			}
		}

		private void RemoveTradingNoteObject(object sender, RoutedEventArgs routedEventArgs)
		{
			// Same check-then-confirm order as expense removal: the note is deleted only when the
			// check passes and the user answers yes.
			if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
			{
				if (ValidationHelpers.ConfirmYesNo(this))
				{
					this.tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
				}
			}
		}

		private void ButtonCancelClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// The window closes only on Yes; any other answer leaves it open with its edits in
			// place.
			if (DXMessageBox.Show(this, StringResolver.GetString(-997615468), StringResolver.GetString(-997615272), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				Close();
			}
		}

		private void ButtonSaveClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// Both validators are built from the current trade and sell-quantity list at the
			// moment of the click.
			var validatorBase = new CloseShareMarginTradeObjectValidator(CloseShareMarginTradeObject, UserSellQuantitiesList);
			var tradeExpenseObjectsValidator = new TradeExpenseObjectsValidator(TradeObject);

			// Merging means one dialog shows the errors from both the trade validator and the
			// expense validator together.
			Errors allErrors = Errors.Merge(new IReadOnlyErrors[] { validatorBase.Errors, tradeExpenseObjectsValidator.Errors });

			if (!allErrors.HasErrors)
			{
				// Refresh runs before CommitChanges, so any changes it makes to the trade are part
				// of the same commit.
				CloseTradesRepository.RefreshSellQuantities(CloseShareMarginTradeObject, UserSellQuantitiesList);
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

				// Reached only if validation passes and the commit does not throw, so a failed
				// commit leaves the window open.
				Close();
			}
			else
			{
				// On errors nothing is refreshed or committed, and the window stays open for
				// correction.
				ValidationHelpers.ShowValidationErrors(this, allErrors);
			}
		}
	}
}
