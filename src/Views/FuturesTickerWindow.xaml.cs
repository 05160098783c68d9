/*
 * Dialog for creating a futures ticker. The constructor creates a FuturesTickerObject in the
 * ticker repository and presets its Symbol from the caller. The form gets the session's ordinary
 * market objects and currencies as lists. Save validates the ticker and, on success, commits the
 * session's unit of work and clears CancelClicked before closing; on errors it shows them and
 * stays open. After the window closes, the caller reads CancelClicked to learn whether a ticker
 * was saved.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    [ViewName( "NewFuturesTicker" )]
    public sealed partial class FuturesTickerWindow : SessionWindowBase
    {
        private readonly IObjectRepository<TickerBaseObject> _tickerCollection;
        private readonly FuturesTickerObject _futuresTickerObject;
        private readonly ChangeLogWriter<TickerBaseObject> _changeLogWriter;
        /// <summary>
        /// Starts true, so any close other than a successful save, including the title bar close
        /// button, reports a cancel.
        /// </summary>
        private bool _cancelClicked = true;

        public FuturesTickerWindow( ViewContext2 parentWindow, IObjectRepository<TickerBaseObject> tickerCollection, string symbol )
            : base( parentWindow, tickerCollection.GetUnitOfWorkProvider() )
        {
            _tickerCollection = tickerCollection;
            _futuresTickerObject = tickerCollection.CreateObject<FuturesTickerObject>();
            _futuresTickerObject.Symbol = symbol;
            _changeLogWriter = TickerRepository.CreateChangeLogWriter<TickerBaseObject>( Session.UserObject, tickerCollection );
            InitializeComponent();
        }

        public FuturesTickerObject FuturesTickerObject => _futuresTickerObject;

        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().OrdinaryMarketObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public bool CancelClicked { get => _cancelClicked; private set => _cancelClicked = value; }

        private void CancelButton_OnClick( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void SaveButton_OnClick( object sender, RoutedEventArgs e )
        {
            var validator = new FuturesTickerObjectValidator( FuturesTickerObject, true );
            if ( !validator.Errors.HasErrors )
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                // Set only after the commit call returns, so a throwing commit leaves
                // CancelClicked true.
                CancelClicked = false;
                Close();
                return;
            }

            ValidationHelpers.ShowValidationErrors( this, validator.Errors );
        }
    }
}
