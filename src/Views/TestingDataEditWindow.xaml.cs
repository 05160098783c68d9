/*
 * Dialog that creates a new TestingDataObject under a given parent and lets the user confirm or
 * cancel it. The object is created in the constructor and kept for the window's lifetime. OK runs
 * validation and commits the session's unit of work only when there are no errors. Cancel closes
 * the window without committing.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    [DialogKey("NewTestingData")]
    public sealed partial class TestingDataEditWindow : SessionWindowBase
    {
        private readonly IObjectRepository<TestingDataObject> _repository;

        private readonly TestingDataObject _TestingDataObject;

        public TestingDataEditWindow(ViewContext2 owner, IObjectRepository<TestingDataObject> repository, DomainEntryBase parent) : base(owner, repository.GetUnitOfWorkProvider())
        {
            _repository = repository;
            // The parent is the single constructor argument, passed in an object array, so each
            // window gets one new object attached to that parent.
            _TestingDataObject = repository.CreateObject<TestingDataObject>(new object[] { parent });
            
            // Runs after the object is created, so anything built during InitializeComponent that
            // reads TestingDataObject sees a non-null value.
            this.InitializeComponent();
        }

        public TestingDataObject TestingDataObject =>
            this._TestingDataObject;

        /// <summary>
        /// These list properties don't cache: each read asks the session again, so they return
        /// whatever collection the session currently holds.
        /// </summary>
        public SortableBindingList<MarketObject> MarketObjects =>
            Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;

        public SortableBindingList<TickerBaseObject> TickerBaseObjects =>
            Session.GetTickerRepository().GetTickers().DatabaseModelObjectCollection;

        public SortableBindingList<AccountObject> AccountObjects =>
            Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<TradeGroupObject> TradeGroupObjects =>
            Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects =>
            Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<WatchListObject> WatchListObjects =>
            Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection;

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            TestingDataObjectValidator testingDataObjectValidator = new TestingDataObjectValidator(this.TestingDataObject, true);

            // When errors exist, nothing is committed and the window stays open so the values can
            // be corrected.
            if (!testingDataObjectValidator.Errors.HasErrors)
            {
                // Changes are saved through the session's unit of work, not through
                // _repository.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                // Closing comes only after the commit, so a commit that throws leaves the dialog
                // open.
                this.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, testingDataObjectValidator.Errors);
            }
        }
    }
}
