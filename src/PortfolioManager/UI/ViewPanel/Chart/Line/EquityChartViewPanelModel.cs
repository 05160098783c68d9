/*
 * Holds the settings for the equity line chart: the trade filter mode, the base currency and a
 * date range. Each setter goes through SetProperty from SimpleBindableObject. MakeWorkingCopy
 * passes this model to EquityChartWorkingCopy.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;


namespace PortfolioManager.UI.ViewPanel.Chart.Line
{
    public class EquityChartViewPanelModel : SimpleBindableObject
    {
        private TradeFilterModeType _tradeFilterModeType;
        private CurrencyObject _baseCurrencyObject;
        private DateTime _beginDateTime;
        private DateTime _endDateTime;

        /// <summary>
        /// The range defaults to the last 365 days, ending now in local time. For example, an
        /// object built at noon starts at noon 365 days earlier. That is 365 days, not one calendar
        /// year. The trade filter mode starts at its enum default and the currency starts as null.
        /// </summary>
        public EquityChartViewPanelModel()
        {
            _beginDateTime = DateTime.Now.Subtract(TimeSpan.FromDays(365.0));
            // DateTime.Now is read a second time here, so the range can be a few ticks longer than
            // 365 days.
            _endDateTime = DateTime.Now;
        }

        /// <summary>
        /// Gives the current model instance to EquityChartWorkingCopy, whose constructor decides
        /// what it copies.
        /// </summary>
        public EquityChartWorkingCopy MakeWorkingCopy()
        {
            return new EquityChartWorkingCopy(this);
        }

        public TradeFilterModeType TradeFilterModeType
        {
            get { return _tradeFilterModeType; }
            set { SetProperty(ref _tradeFilterModeType, value, () => TradeFilterModeType); }
        }

        public CurrencyObject BaseCurrencyObject
        {
            get { return _baseCurrencyObject; }
            set { SetProperty(ref _baseCurrencyObject, value, () => BaseCurrencyObject); }
        }

        public DateTime BeginDateTime
        {
            get { return _beginDateTime; }
            set { SetProperty(ref _beginDateTime, value, () => BeginDateTime); }
        }

        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set { SetProperty(ref _endDateTime, value, () => EndDateTime); }
        }
    }
}
