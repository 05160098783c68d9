namespace PortfolioManager.DataFeed.Plugin.Yahoo
{
    /// <summary>
    /// Yahoo Finance Market 
    /// </summary>
    public class YahooFinanceMarket
    {
        #region Public Properties
        /// <summary>
        /// Market Name (human readable)
        /// </summary>
        public string MarketName
        {
            get { return _marketName; }
        }

        /// <summary>
        /// Tick Symbol Suffix (appended to the ticket Symbol)
        /// </summary>
        public string TickerSymbolSuffix
        {
            get
            {
                return _tickerSymbolSuffix;
            }
        }

        /// <summary>
        /// DataFeed Delay in Minutes. 0 - when data feed is in realtime
        /// </summary>
        public int Delay
        {
            // A value of 0 marks a realtime feed; any positive value is the number of minutes the
            // quotes lag behind the market.
            get { return _delay; }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// These fields are readonly and assigned only in the constructor, so a market descriptor
        /// cannot change after creation.
        /// </summary>
        private readonly string _marketName;
        private readonly string _tickerSymbolSuffix;
        private readonly int _delay;
        #endregion

        #region Constructor and Methods
        /// <summary>
        /// initialize Yahoo Finance Market object
        /// </summary>
        /// <param name="marketName">market name (human readable)</param>
        /// <param name="tickerSymbolSuffix">ticker symbol suffix</param>
        /// <param name="delay">data delay in minutes</param>
        public YahooFinanceMarket(string marketName, string tickerSymbolSuffix, int delay)
        {
            this._marketName = marketName;
            // The suffix is stored as given; no null or empty check is made, so callers appending
            // it to a symbol must allow for either.
            this._tickerSymbolSuffix = tickerSymbolSuffix;
            this._delay = delay;
        }
        #endregion
    }
}
