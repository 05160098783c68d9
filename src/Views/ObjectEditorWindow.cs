namespace Views
{
    /// <summary>
    /// One window edits saved parameter values for five object kinds. Each constructor picks the
    /// matching factory, and everything after construction works on the same categorised list.
    /// </summary>
    [ViewName(@"SetupParameters")]
    public sealed class ObjectEditorWindow : SessionWindowBase, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Set exactly once in whichever constructor runs, then exposed unchanged through
        /// CategorisedSavedValuesCollection.
        /// </summary>
        private readonly ObservableList<CategorizedValue<SavedValueBuilder>> categorisedSavedValues;
        internal System.Windows.Controls.TreeView ObjectTree;
        internal System.Windows.Controls.Button CancelButton;
        internal System.Windows.Controls.Button SaveButton;
        private bool contentLoaded;

        public ObjectEditorWindow(ViewContext2 context, ModelKey<PortfolioManager.DatabaseModel.AlertObject> key) : base(context, false)
        {
            PortfolioManager.DatabaseModel.AlertObject alert;
            // The key must resolve in the current session. Otherwise construction fails with
            // BusinessModelException before any markup is loaded, so no partly built window
            // appears.
            if (!Session.TryGetObject(key, out alert))
            {
                throw new BusinessModelException(string.Format(@"{0} not expected.", nameof(alert)));
            }
            // Items are built before InitializeComponent so that bindings see a populated list on
            // first load.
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
        /// The whole collection is validated in one pass, and the window closes only when there are
        /// no errors at all.
        /// </summary>
        private void OnSaveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            PortfolioManager.Validation.Validator.DatabaseModel.Formula.SavedValueObjectsValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.SavedValueObjectsValidator(this.CategorisedSavedValuesCollection);
            if (!validator.Errors.HasErrors)
            {
                // Reached only when validation finds no errors. With errors, the window stays open
                // and this call is skipped.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
                return;
            }
            // Errors are shown with this window as owner, so the user can correct values and press
            // Save again.
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }

        public ObservableList<CategorizedValue<SavedValueBuilder>> CategorisedSavedValuesCollection => this.categorisedSavedValues;

        /// <summary>
        /// This list and the ones below are read from the session on every access rather than
        /// cached, so each binding read sees the current session state.
        /// </summary>
        public SortableBindingList<PortfolioManager.DatabaseModel.AccountObject> AccountObjects => Session.GetHoldingManager().ActiveAccountObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.WatchListObject> WatchListObjects => Session.GetTaxManager().GetWatchLists().DatabaseModelObjectCollection;

        public SortableBindingList<PortfolioManager.DatabaseModel.TradeGroupObject> TradeGroupObjects => Session.GetAlertManager().ActiveTradeGroupObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.TradeGroupUnionObject> TradeGroupUnionObjects => Session.GetReportManager().ActiveTradeGroupUnionObjects;

        public SortableBindingList<PortfolioManager.DatabaseModel.CurrencyObject> CurrencyObjects => Session.GetExchangeRateManager().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<PortfolioManager.DatabaseModel.TickerBaseObject> TickerBaseObjects => Session.GetTickerFactory().GetTickers().DatabaseModelObjectCollection;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(@"/PortfolioManager;component/editors/editparameters.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate BindHandlerForEditor(global::System.Type delegateType, string handler)
        {
            global::System.Type type = delegateType;
            ObjectEditorWindow editor = this;
            string methodName = handler;
            System.Delegate d = global::System.Delegate.CreateDelegate(type, editor, methodName);
            return d;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Ids match the element order in editparameters.xaml: tree, then Cancel, then Save.
            switch (connectionId)
            {
                case 1:
                    this.ObjectTree = ((global::System.Windows.Controls.TreeView)(target));
                    return;
                case 2:
                    this.CancelButton = ((global::System.Windows.Controls.Button)(target));
                    // Cancel closes without validation and without the session call that Save
                    // makes.
                    this.CancelButton.Click += new System.Windows.RoutedEventHandler((object o, System.Windows.RoutedEventArgs e) => { this.Close(); });
                    return;
                case 3:
                    this.SaveButton = ((global::System.Windows.Controls.Button)(target));
                    this.SaveButton.Click += new System.Windows.RoutedEventHandler(this.OnSaveClick);
                    return;
                default:
                    this.contentLoaded = true;
                    return;
            }
        }
    }
}
