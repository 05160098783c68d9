/*
 * A trade-selection dialog that lists tickers and, once a ticker is chosen, shows that ticker's
 * unsold open trades. A property link watches the ticker selection and reloads the trade list on
 * each change. The Select button opens the close-trade window that matches the chosen trade's
 * concrete type, owned by this window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;


namespace Views
{
    [DialogKey("SelectTrade")]
    public sealed partial class TradeListWindow : SessionWindowBase
    {
        private TickerBaseObject _selectedTicker;
        private IEnumerable<OpenTradeBaseObject> _openTradeBaseObjects;
        private OpenTradeBaseObject _selectedOpenTradeBaseObject;
        /// <summary>
        /// Loaded once in the constructor and never reloaded, so the ticker list is fixed for the
        /// dialog's lifetime.
        /// </summary>
        private readonly IEnumerable<TickerBaseObject> _tickers;

        private readonly PropertyChangedLinks _propertyChangedLinks;

        public TradeListWindow(ViewContext2 portfolioManagerState)
            : base(portfolioManagerState, true)
        {
            // An empty sequence rather than null, so the trade list binding has something to show
            // before any ticker is selected.
            _openTradeBaseObjects = Enumerable.Empty<OpenTradeBaseObject>();

            _tickers = Session.GetOpenTradeQueryBuilder().GetTickers(false);

            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);

            // The watch is set up before InitializeComponent, so a ticker selection made while the
            // XAML loads already triggers the trade reload.
            _propertyChangedLinks.WatchShallow(this, w => w.SelectedTickerBaseObject, OnSelectedTickerBaseObjectChanged);

            InitializeComponent();
        }

        public TickerBaseObject SelectedTickerBaseObject
        {
            get { return _selectedTicker; }
            set
            {
                SetProperty(ref _selectedTicker, value, () => GetPropertyName(() => SelectedTickerBaseObject), new { SelectedTickerBaseObject });
            }
        }

        public IEnumerable<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get { return _openTradeBaseObjects; }
            set
            {
                SetProperty(ref _openTradeBaseObjects, value, () => GetPropertyName(() => OpenTradeBaseObjects), new { OpenTradeBaseObjects });
            }
        }

        public OpenTradeBaseObject SelectedOpenTradeBaseObject
        {
            get { return _selectedOpenTradeBaseObject; }
            set
            {
                SetProperty(ref _selectedOpenTradeBaseObject, value, () => GetPropertyName(() => SelectedOpenTradeBaseObject), new { SelectedOpenTradeBaseObject });
            }
        }

        /// <summary>
        /// There is no setter and no change notification, because the ticker list never changes
        /// after construction.
        /// </summary>
        public IEnumerable<TickerBaseObject> TickerBaseObjects
        {
            get { return _tickers; }
        }

        private void SelectButton_OnClick(object sender, RoutedEventArgs e)
        {
            // If either selection is missing, the click does nothing.
            if (SelectedOpenTradeBaseObject != null && SelectedTickerBaseObject != null)
            {
                if (SelectedOpenTradeBaseObject is OpenShareTradeObject)
                {
                    // Each branch fetches the close trades from the repository inside the factory
                    // lambda, so every opened window gets them at the moment it is created.
                    DialogHelper.ShowOwnedDialog(() => new CloseShareTradeWindow2(PortfolioManagerState, Session.GetCloseTradesRepository().GetCloseTrades(), (OpenShareTradeObject) SelectedOpenTradeBaseObject), this);
                }

                else if (SelectedOpenTradeBaseObject is OpenShareMarginTradeObject)
                {
                    DialogHelper.ShowOwnedDialog(() => new CloseShareMarginTradeWindow(PortfolioManagerState, Session.GetCloseTradesRepository().GetCloseTrades(), (OpenShareMarginTradeObject)SelectedOpenTradeBaseObject), this);
                }

                else if (SelectedOpenTradeBaseObject is OpenFuturesTradeObject)
                {
                    DialogHelper.ShowOwnedDialog(() => new CloseFuturesTradeWindow(PortfolioManagerState, Session.GetCloseTradesRepository().GetCloseTrades(), (OpenFuturesTradeObject)SelectedOpenTradeBaseObject), this);
                }

                else if (SelectedOpenTradeBaseObject is OpenForexTradeObject)
                {
                    DialogHelper.ShowOwnedDialog(() => new CloseForexTradeWindow(PortfolioManagerState, Session.GetCloseTradesRepository().GetCloseTrades(), (OpenForexTradeObject)SelectedOpenTradeBaseObject), this);
                }

                else
                {
                    // Any open-trade type not matched above ends here as an exception rather than
                    // being silently ignored.
                    throw new Exception(string.Format("{0} are not the correct functionality to work on the trade of type {1}", nameof(TradeListWindow), SelectedOpenTradeBaseObject.GetType()));
                }
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnSelectedTickerBaseObjectChanged()
        {
            // The new list is assigned through the property setter, so the trade list in the view
            // is notified and refreshes.
            OpenTradeBaseObjects = OpenTradeQueryBuilder.GetUnsoldTrades(false, Session.UserObject, SelectedTickerBaseObject);
        }
    }
}
