using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
    [ViewName("DividendDistributions")]
    public sealed partial class DividendPayoutWindow
    {
        private readonly OpenTradeQueryBuilder _openTradeLogic;
        private readonly PayoutCollection _payoutLogic;
        private readonly DividendObject _dividend;
        private PayoutObject SelectedPayoutObjectValue;
        private OpenTradeBaseObject SelectedOpenTradeBaseObjectValue;

        /// <summary>
        /// Opens the distributions view for a single dividend. Throws BusinessModelException when
        /// the key does not resolve to a DividendObject, so every handler below can assume
        /// _dividend is set.
        /// </summary>
        public DividendPayoutWindow(ViewContext2 state, ModelKey<DividendObject> payoutAggregationObject)
            : base(state, true)
        {
            if (!Session.TryGetObject<DividendObject>(payoutAggregationObject, out _dividend))
                throw new BusinessModelException($"You can only pass {nameof(DividendObject)} objects into {nameof(DividendPayoutWindow)}.");

            // Both query objects are bound to this dividend, so the lists and edits in this window
            // only cover its payouts and open trades.
            _openTradeLogic = new OpenTradeQueryBuilder(Session.GetSessionProvider(), false, Session.UserObject, _dividend);
            _payoutLogic = new PayoutCollection(Session.GetSessionProvider(), false, _dividend);
            // Runs after the query objects exist, because the XAML bindings read PayoutObjects and
            // OpenTradeBaseObjects from them.
            InitializeComponent();
        }
        

        #region Manage Payout
        /// <summary>
        /// Add a payout object for a transaction
        /// </summary>
        private void AddPayout_Click(object sender, RoutedEventArgs e)
        {
            var payoutCollection = _payoutLogic.GetPayoutObjectSet();
            DialogHelper.ShowOwnedDialog(() =>
            {
                var payoutForm = new PayoutEditWindow(this.PortfolioManagerState, payoutCollection);
                return payoutForm;
            }, this);
            // Commits once the dialog has closed, whether the user saved or cancelled, so the
            // store matches whatever the editor wrote.
            _payoutLogic.GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Edit an existing payout
        /// </summary>
        private void EditPayout_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens when validation fails, and no commit happens either.
            if (ValidationHelpers.ValidatePayout(this, SelectedPayoutObject))
            {
                var payoutEditor = _payoutLogic.GetNestedPayoutCollection(SelectedPayoutObject);
                DialogHelper.ShowOwnedDialog(() =>
                {
                    var payoutForm = new PayoutEditWindow2(this.PortfolioManagerState, payoutEditor);
                    return payoutForm;
                }, this);
                _payoutLogic.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        /// <summary>
        /// Remove a payout object 
        /// </summary>
        private void RemovePayout_Click(object sender, RoutedEventArgs e)
        {
            // Stops if the selection fails validation or the user declines the confirmation, and
            // in that case nothing is removed.
            if (!ValidationHelpers.ValidatePayout(this, SelectedPayoutObject) || !ValidationHelpers.ConfirmYesNo(this)) return;

            PayoutCollection.CreateChangeLogWriter(Session.UserObject, _payoutLogic.GetPayouts());
            // Deletes the selected object through the same collection that PayoutObjects exposes, and
            // then the commit below runs.
            _payoutLogic.GetPayouts().DeleteItem(SelectedPayoutObject);
            _payoutLogic.GetUnitOfWorkProvider().CommitChanges();
        }
        #endregion Manage Payout

        #region Open Trade Objects
        /// <summary>
        /// Add an open trade object
        /// </summary>
        private void AddOpenTradeObject_Click(object sender, RoutedEventArgs e)
        {
            var openTrades = _openTradeLogic.GetOpenTradeObjectSet();
            DialogHelper.ShowOwnedDialog(() =>
            {
                var form = new NewReinvestmentWindow(this.PortfolioManagerState, openTrades);
                return form;
            }, this);
            _openTradeLogic.GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Edit an existing open trade object
        /// </summary>
        private void EditOpenTradeObject_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOpenTradeBase(this, SelectedOpenTradeBaseObject))
            {
                var openTradeEditor = _openTradeLogic.GetNestedOpenTradeCollection<OpenTradeBaseObject>(SelectedOpenTradeBaseObject);
                DialogHelper.ShowOwnedDialog(() =>
                {
                    var payoutForm = new EditReinvestment(this.PortfolioManagerState, openTradeEditor);
                    return payoutForm;
                }, this);
                _openTradeLogic.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        /// <summary>
        /// Remove an open trade object 
        /// </summary>
        private void RemoveOpenTradeObject_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidationHelpers.ValidateOpenTradeBase(this, SelectedOpenTradeBaseObject) || !ValidationHelpers.ConfirmYesNo(this)) return;

            OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, _openTradeLogic.GetAllOpenTrades());
            // Uses the current selection, which was checked by the guard above.
            _openTradeLogic.GetAllOpenTrades().DeleteItem(SelectedOpenTradeBaseObject);
            _openTradeLogic.GetUnitOfWorkProvider().CommitChanges();
        }
        #endregion Manage Open Trade Objects

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Collection of Payout Objects that are related to the income object
        /// </summary>
        public SortableBindingList<PayoutObject> PayoutObjects => _payoutLogic.GetPayouts().DatabaseModelObjectCollection;

        /// <summary>
        /// Selected payout
        /// </summary>
        public PayoutObject SelectedPayoutObject
        {
            get => SelectedPayoutObjectValue;
            set
            {
                // The anonymous object passes along the value the property had before the
                // assignment, because the getter is read before SetProperty runs.
                SetProperty(ref SelectedPayoutObjectValue, value, () => this.GetPropertyName(() => SelectedPayoutObject), new { SelectedPayoutObject });
            }
        }

        /// <summary>
        /// Collection of open trade objects that are related to the income object
        /// </summary>
        public SortableBindingList<OpenTradeBaseObject> OpenTradeBaseObjects => _openTradeLogic.GetAllOpenTrades().DatabaseModelObjectCollection;

        /// <summary>
        /// Selected open trade object
        /// </summary>
        public OpenTradeBaseObject SelectedOpenTradeBaseObject
        {
            get => SelectedOpenTradeBaseObjectValue;
            set
            {
                // Follows the same rule as SelectedPayoutObject, so the old selection goes along
                // with the change notice.
                SetProperty(ref SelectedOpenTradeBaseObjectValue, value, () => this.GetPropertyName(() => SelectedOpenTradeBaseObject), new { SelectedOpenTradeBaseObject });
            }
        }
    }
}
