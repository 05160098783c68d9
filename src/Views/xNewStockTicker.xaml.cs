/*
 * Dialog that creates a new stock ticker with a given symbol, exposes market and currency lists
 * for the form to pick from, and on save validates the ticker before committing the session's unit
 * of work. CancelClicked tells the caller afterwards whether the ticker was saved.
 */
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    #region Types

    [DialogKey("NewStockTicker")]
    public sealed partial class NewStockTicker : SessionWindowBase
    {
        #region Private Fields

        private readonly IObjectRepository<TickerBaseObject> tickerBaseObjectCollection;
        private readonly StockTickerObject stockTickerObject;
        private readonly ChangeLogWriter<TickerBaseObject> changeLogWriter;
        /// <summary>
        /// Starts true so every close other than a successful save, including the window's own
        /// close button, reports as cancelled.
        /// </summary>
        private bool cancelClicked = true;

        #endregion

        #region Constructors

        public NewStockTicker(ViewContext2 parent, IObjectRepository<TickerBaseObject> tickerBaseObjectCollection, string symbol) : base(parent, tickerBaseObjectCollection.GetUnitOfWorkProvider())
        {
            this.tickerBaseObjectCollection = tickerBaseObjectCollection;
            // The ticker comes from the repository and its symbol is set before
            // InitializeComponent, so the form finds it ready when loading.
            stockTickerObject = tickerBaseObjectCollection.CreateObject<StockTickerObject>();
            stockTickerObject.Symbol = symbol;

            changeLogWriter = TickerRepository.CreateChangeLogWriter<TickerBaseObject>(Session.UserObject, tickerBaseObjectCollection);

            InitializeComponent();
        }

        #endregion

        #region Public Proprties

        public StockTickerObject StockTickerObject => stockTickerObject;

        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().OrdinaryMarketObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public bool CancelClicked
        {
            get { return cancelClicked; }
            private set { cancelClicked = value; }
        }

        #endregion

        #region Event Handlers

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is committed here and CancelClicked stays true.
            Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new StockTickerObjectValidator(StockTickerObject, true);
            if (!validator.Errors.HasErrors)
            {
                // If the commit throws, CancelClicked stays true and the dialog stays open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                CancelClicked = false;
                Close();
                return;
            }

            // The dialog stays open with nothing committed, so the user can correct and save
            // again.
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }

        #endregion
    }

    #endregion
}
