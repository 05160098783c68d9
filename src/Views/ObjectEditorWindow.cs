/*
 * Edits the saved values attached to one of five kinds of database object, chosen by the overload
 * whose key type matches. Each constructor looks the object up in the session and asks the
 * watch-item factory for a categorised list of value builders. Only after that does it load the
 * markup, so bindings find the list already set. The window also exposes the session's accounts,
 * watch lists, trade groups, trade group unions, currencies and tickers as lists to bind against.
 * Save validates the whole list and commits the session's unit of work, while Cancel just closes.
 */
namespace Views
{
    [ViewName(@"SetupParameters")]
    public sealed partial class ObjectEditorWindow : SessionWindowBase
    {
        /// <summary>
        /// Set once by whichever constructor ran and never replaced, so the window edits one fixed
        /// list for its whole lifetime.
        /// </summary>
        private readonly ObservableList<CategorizedValue<SavedValueBuilder>> categorisedSavedValues;

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.AlertObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.AlertObject alert;
            // A key with no matching object stops construction with a BusinessModelException; for
            // example, a missing alert gives the message "alert not expected." because nameof
            // yields the local variable's name.
            if (!Session.TryGetObject(key, out alert))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(alert)));
            }
            this.categorisedSavedValues = WatchItemFactory.CreateAlertItems(Session.UserObject, alert);
            this.InitializeComponent();
        }

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.CurrencyConversionMapObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.CurrencyConversionMapObject conversionMap;
            if (!Session.TryGetObject(key, out conversionMap))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(conversionMap)));
            }
            this.categorisedSavedValues = WatchItemFactory.CreateCurrencyConversionItems(Session.UserObject, conversionMap);
            this.InitializeComponent();
        }

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.CustomGridObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.CustomGridObject customGrid;
            if (!Session.TryGetObject(key, out customGrid))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(customGrid)));
            }
            this.categorisedSavedValues = WatchItemFactory.CreateCustomGridItems(Session.UserObject, customGrid);
            this.InitializeComponent();
        }

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.InstrumentFormulaObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.InstrumentFormulaObject instrumentFormula;
            if (!Session.TryGetObject(key, out instrumentFormula))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(instrumentFormula)));
            }
            this.categorisedSavedValues = WatchItemFactory.CreateInstrumentFormulaItems(Session.UserObject, instrumentFormula);
            this.InitializeComponent();
        }

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.BrokerageFormulaObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.BrokerageFormulaObject brokerageFormula;
            if (!Session.TryGetObject(key, out brokerageFormula))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(brokerageFormula)));
            }
            this.categorisedSavedValues = WatchItemFactory.CreateBrokerageFormulaItems(Session.UserObject, brokerageFormula);
            this.InitializeComponent();
        }

        /// <summary>
        /// Closes without committing the unit of work.
        /// </summary>
        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnSaveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The validator checks the whole categorised list at once, not only the entries that
            // changed.
            PortfolioManager.Validation.Validator.DatabaseModel.Formula.SavedValueObjectsValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.SavedValueObjectsValidator(this.CategorisedSavedValuesCollection);
            if (!validator.Errors.HasErrors)
            {
                // Commits through the session provider's unit of work rather than object by
                // object, so other pending changes held in that unit are committed as well.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
                return;
            }
            // When there are errors nothing is committed, and the window stays open so the values
            // can be corrected.
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }

        public ObservableList<CategorizedValue<SavedValueBuilder>> CategorisedSavedValuesCollection => this.categorisedSavedValues;

        /// <summary>
        /// These lists are fetched from the session on each read rather than cached in the window,
        /// so a binding sees the session's current collections.
        /// </summary>
        public SortableBindingList<PortfolioManager.DatabaseModel.AccountObject> AccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.WatchListObject> WatchListObjects => Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection;

        public SortableBindingList<PortfolioManager.DatabaseModel.TradeGroupObject> TradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.TradeGroupUnionObject> TradeGroupUnionObjects => Session.GetTradeGroupUnionCatalog().ActiveTradeGroupUnionObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<PortfolioManager.DatabaseModel.TickerBaseObject> TickerBaseObjects => Session.GetTickerRepository().GetTickers().DatabaseModelObjectCollection;
    }
}
