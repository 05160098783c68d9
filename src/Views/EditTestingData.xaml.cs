/*
 * Edits one TestingDataObject taken from an object source, in a session built on that source's
 * unit-of-work provider. It exposes lookup lists (markets, tickers, accounts, trade groups,
 * currencies, watch lists) for the XAML to bind against. Save validates the object and either
 * commits and closes, or shows the errors and leaves the window open.
 */
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.DatabaseModel;

namespace Views
{
    [ViewName("EditTestingData")]
    public sealed partial class EditTestingData : SessionWindowBase
    {
        /// <summary>
        /// Kept as the source rather than the object, so TestingDataObject reads the current
        /// selection on every access.
        /// </summary>
        private readonly IModelObjectSource<TestingDataObject> inTestingDataObject;

        public EditTestingData(ViewContext2 context, IModelObjectSource<TestingDataObject> inTestingDataObject) : base(context, inTestingDataObject.GetUnitOfWorkProvider())
        {
            // Assigned before InitializeComponent so bindings created during initialisation can
            // already resolve TestingDataObject.
            this.inTestingDataObject=inTestingDataObject;
            InitializeComponent();
        }

        private void Save_Click(object sender, RoutedEventArgs args)
        {
            // The validator runs against the currently selected object; the true argument is
            // passed as given.
            TestingDataObjectValidator testingDataObjectValidator =new TestingDataObjectValidator(TestingDataObject, true);
            if(!testingDataObjectValidator.Errors.HasErrors)
            {
                // Commits only when validation found no errors; otherwise the edits stay
                // uncommitted and the user can correct them.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, testingDataObjectValidator.Errors);
        }
        public TestingDataObject TestingDataObject => inTestingDataObject.SelectedItem();
        public SortableBindingList<MarketObject> MarketObjects =>Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;
        public SortableBindingList<TickerBaseObject> TickerBaseObjects => Session.GetTickerRepository().GetTickers().DatabaseModelObjectCollection;
        /// <summary>
        /// Accounts and trade groups expose only their active entries, while the other lists expose
        /// full collections.
        /// </summary>
        public SortableBindingList<AccountObject> AccountObjects =>Session.GetAccountListModel().ActiveAccountObjects;
        public SortableBindingList<TradeGroupObject> TradeGroupObjects =>Session.GetTradeGroupRepository().ActiveTradeGroupObjects;
        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;
        public SortableBindingList<WatchListObject> WatchListObjects => Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection;

        /// <summary>
        /// Closes without committing the unit of work.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e) => Close();
    }
}
