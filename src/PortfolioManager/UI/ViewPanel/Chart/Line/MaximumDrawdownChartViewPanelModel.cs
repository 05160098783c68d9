/*
 * Holds the settings for the maximum drawdown chart: the trade filter mode, the base currency and
 * a date range. Each setter goes through SetProperty from SimpleBindableObject. MakeWorkingCopy
 * passes this model to MaximumDrawdownSettings.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Chart.Line
{
    public class MaximumDrawdownChartViewPanelModel : SimpleBindableObject
    {
        private TradeFilterModeType _tradeFilterModeType;
        private CurrencyObject _baseCurrencyObject;
        private DateTime _beginDateTime;
        private DateTime _endDateTime;

        /// <summary>
        /// The range defaults to the last 365 days, ending now in local time, and Now is read
        /// twice. For example, an object built at noon starts at noon 365 days earlier. The trade
        /// filter mode starts at its enum default and the currency starts as null.
        /// </summary>
        public MaximumDrawdownChartViewPanelModel()
        {
            _beginDateTime = DateTime.Now.Subtract(TimeSpan.FromDays(365.0));
            _endDateTime = DateTime.Now;
        }

        /// <summary>
        /// Gives the current model instance to MaximumDrawdownSettings, whose constructor decides
        /// what it takes from it.
        /// </summary>
        public MaximumDrawdownSettings MakeWorkingCopy()
        {
            return new MaximumDrawdownSettings(this);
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
