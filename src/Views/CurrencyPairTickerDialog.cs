/*
 * Dialog that creates a new currency-pair ticker, pre-filled with the given symbol, and commits it
 * only after validation passes. The constructor builds the ticker before the XAML is initialized,
 * so bindings to CurrencyPairTickerObject, MarketObjects and CurrencyObjects find it in place. OK
 * validates, commits the session's unit of work and clears CancelClicked. Cancel only closes.
 */
namespace Views
{
    using PortfolioManager.DatabaseModel;

    using PortfolioManager.Validation.Validator.DatabaseModel;

    using System.Windows;

    /// <summary>
    /// Interaction logic for NewCurrencyPairTicker.xaml
    /// </summary>
    [ViewName("NewCurrencyPairTicker")]
    public sealed partial class CurrencyPairTickerDialog : SessionWindowBase
    {
        private readonly IObjectRepository<TickerBaseObject> tickerBaseObjects;

        private readonly ChangeLogWriter<TickerBaseObject> changeLogWriter;

        public  CurrencyPairTickerDialog(
            ViewContext2 context, 
            IObjectRepository<TickerBaseObject> tickerBaseObjects,
            string symbol)
            : base(context, tickerBaseObjects.GetUnitOfWorkProvider())
        {
            this.tickerBaseObjects = tickerBaseObjects;
            // The ticker is created before InitializeComponent so the XAML bindings see a non-null
            // object.
            CurrencyPairTickerObject = tickerBaseObjects.CreateObject<CurrencyPairTickerObject>();
            CurrencyPairTickerObject.Symbol = symbol;
            changeLogWriter = TickerRepository.CreateChangeLogWriter<TickerBaseObject>(Session.UserObject, tickerBaseObjects);

            InitializeComponent();
        }

        public CurrencyPairTickerObject CurrencyPairTickerObject { get; }

        /// <summary>
        /// Limited to FX markets and read from the session's market cache again on every access.
        /// </summary>
        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().FxMarketObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        /// <summary>
        /// Starts true so every close other than a successful OK, including the window's own close
        /// button, reads as cancelled to the caller.
        /// </summary>
        public bool CancelClicked { get; private set; } = true;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new CurrencyPairTickerObjectValidator(CurrencyPairTickerObject, true);

            if (!validator.Errors.HasErrors)
            {
                // If CommitChanges throws, the next two lines are skipped, so CancelClicked stays
                // true and the dialog stays open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                CancelClicked = false;
                Close();
            }
            else
            {
                // On errors nothing is committed and the window stays open, so the user can
                // correct the fields and press OK again.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
