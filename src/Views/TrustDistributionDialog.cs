/*
 * A dialog for one trust distribution object taken from the session, with one list of its payouts
 * and one of its open trades. The constructor builds a separate collection for each list. Each
 * edit button opens an owned child window over that collection, and each delete button removes the
 * selected item; both then commit that collection's own unit of work. The list and selection
 * properties are what the window's bindings read and write.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
    [ViewName("TrustDistributionDistributions")]
    public sealed partial class TrustDistributionDialog : SessionWindowBase
    {
        private readonly OpenTradeQueryBuilder viewModel;
        private readonly PayoutCollection trustDistributionPayoutViewModel;

        private readonly TrustDistributionObject trustDistributionObject;

        public TrustDistributionDialog(ViewContext2 context, ModelKey<TrustDistributionObject> trustDistributionKey)
            : base(context, true)
        {
            // If the key does not resolve, the constructor throws before either collection is
            // built, so no half-initialized window can exist.
            if (!Session.TryGetObject<TrustDistributionObject>(trustDistributionKey, out trustDistributionObject))
            {
                throw new BusinessModelException(StringResolver.GetString(-997556315));
            }

            // The trust distribution object is passed to the open-trade builder through a cast to
            // IncomeBaseObject, while the payout collection receives it uncast.
            viewModel = new OpenTradeQueryBuilder(Session.GetSessionProvider(), false, Session.UserObject, (IncomeBaseObject)trustDistributionObject);
            trustDistributionPayoutViewModel = new PayoutCollection(Session.GetSessionProvider(), false, trustDistributionObject);

            // This runs after both collections are assigned, because the PayoutObjects and
            // OpenTradeBaseObjects getters read them and would fail on null fields.
            this.InitializeComponent();
        }

        private void OpenPayoutButton_Click(object sender, RoutedEventArgs e)
        {
            IModelHolder<PayoutObject> payouts = trustDistributionPayoutViewModel.GetPayoutObjectSet();
            // The commit that follows runs unconditionally, without checking how the child window
            // closed, so any change it made to the set is committed.
            DialogHelper.ShowOwnedDialog(() => new PayoutEditWindow(PortfolioManagerState, payouts), this);
            trustDistributionPayoutViewModel.GetUnitOfWorkProvider().CommitChanges();
        }

        private void EditPayoutButton_Click(object sender, RoutedEventArgs e)
        {
            // The nested collection is requested and the editor opened only when ValidatePayout
            // accepts the current selection.
            if (ValidationHelpers.ValidatePayout(this, SelectedPayoutObject))
            {
                IModelCollection<PayoutObject, PayoutObject> payoutItems = trustDistributionPayoutViewModel.GetNestedPayoutCollection(SelectedPayoutObject);
                DialogHelper.ShowOwnedDialog(() => new PayoutEditWindow2(PortfolioManagerState, payoutItems), this);
                trustDistributionPayoutViewModel.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void DeletePayoutButton_Click(object sender, RoutedEventArgs e)
        {
            // Both checks must pass: a valid selection first, then the user's yes/no confirmation.
            if (ValidationHelpers.ValidatePayout(this, SelectedPayoutObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                // The change log writer is created on the same payouts collection before
                // DeleteItem runs on it.
                PayoutCollection.CreateChangeLogWriter(Session.UserObject, trustDistributionPayoutViewModel.GetPayouts());
                trustDistributionPayoutViewModel.GetPayouts().DeleteItem(SelectedPayoutObject);
                // Commits after the delete, so the deleted payout is stored as deleted.
                trustDistributionPayoutViewModel.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void AddOpenTradeButton_Click(object sender, RoutedEventArgs e)
        {
            IModelHolder<OpenTradeBaseObject> openTrades = viewModel.GetOpenTradeObjectSet();
            DialogHelper.ShowOwnedDialog(() => new NewReinvestmentWindow(PortfolioManagerState, openTrades), this);
            viewModel.GetUnitOfWorkProvider().CommitChanges();
        }

        private void EditOpenTradeButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOpenTradeBase(this, SelectedOpenTradeBaseObject))
            {
                IModelCollection<OpenTradeBaseObject, OpenTradeBaseObject> openTradeItems = viewModel.GetNestedOpenTradeCollection<OpenTradeBaseObject>(SelectedOpenTradeBaseObject);
                DialogHelper.ShowOwnedDialog(() => new EditReinvestment(PortfolioManagerState, openTradeItems), this);
                viewModel.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void DeleteOpenTradeButton_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors the payout delete: validate the selection, confirm, set up the change
            // log, remove, commit.
            if (ValidationHelpers.ValidateOpenTradeBase(this, SelectedOpenTradeBaseObject) && ValidationHelpers.ConfirmYesNo(this))
            {
                OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, viewModel.GetAllOpenTrades());
                viewModel.GetAllOpenTrades().DeleteItem(SelectedOpenTradeBaseObject);
                // This commits through the open-trade builder's unit of work, which is separate
                // from the payout collection's.
                viewModel.GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The collection is fetched anew on every read rather than cached in a field.
        /// </summary>
        public SortableBindingList<PayoutObject> PayoutObjects
        {
            get
            {
                return this.trustDistributionPayoutViewModel.GetPayouts().DatabaseModelObjectCollection;
            }
        }

        PayoutObject payoutObject;
        public PayoutObject SelectedPayoutObject
        {
            get
            {
                return payoutObject;
            }
            set
            {
                // The property name is taken from an expression rather than a string literal, so
                // renaming the property keeps the name passed to SetProperty in step.
                this.SetProperty(ref payoutObject, value, () => this.GetPropertyName(() => SelectedPayoutObject), new { SelectedPayoutObject });
            }
        }

        public SortableBindingList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get
            {
                return this.viewModel.GetAllOpenTrades().DatabaseModelObjectCollection;
            }
        }

        OpenTradeBaseObject openTradeBaseObject;
        public OpenTradeBaseObject SelectedOpenTradeBaseObject
        {
            get
            {
                return openTradeBaseObject;
            }
            set
            {
                // This uses the same pattern as SelectedPayoutObject; the open-trade edit and
                // delete handlers read this value.
                this.SetProperty(ref openTradeBaseObject, value, () => this.GetPropertyName(() => SelectedOpenTradeBaseObject), new { SelectedOpenTradeBaseObject });
            }
        }
    }
}
