/*
 * Holds the open-trades grid's filter settings as bindable properties: a ticker quotes type, a
 * begin date, an end date and a show-all flag. Each setter writes its backing field through
 * SetProperty from SimpleBindableObject. MakeWorkingCopy passes the model to a new
 * OpenTradesSnapshot.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Trade
{
    public class OpenTradesGridViewPanelModel : SimpleBindableObject
    {
        /// <summary>
        /// Not set in the constructor, so it keeps the enum's default (zero) value until
        /// TickerQuotesType is assigned.
        /// </summary>
        private TickerDataUtil.TickerQuotesType _tickerQuotesType;
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        private bool _showAll;



        public OpenTradesGridViewPanelModel()
        {
            // Only ShowAll is set through its property; the dates bypass SetProperty by going
            // straight to the fields.
            ShowAll = true;
            _beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _endDateTime = DateTime.Now;
        }



        /// <summary>
        /// Each call returns a separate OpenTradesSnapshot built from this model.
        /// </summary>
        public OpenTradesSnapshot MakeWorkingCopy()
        {
            return new OpenTradesSnapshot(this);
        }



        public TickerDataUtil.TickerQuotesType TickerQuotesType
        {
            get
            {
                return _tickerQuotesType;
            }
            set
            {
                SetProperty(ref _tickerQuotesType, value, () => GetPropertyName(() => TickerQuotesType), new { TickerQuotesType });
            }
        }

        public DateTime BeginDateTime
        {
            get
            {
                return _beginDateTime;
            }
            set
            {
                // The anonymous object is built before SetProperty runs, so it holds the value the
                // property had before this assignment.
                SetProperty(ref _beginDateTime, value, () => GetPropertyName(() => BeginDateTime), new { BeginDateTime });
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                return _endDateTime;
            }
            set
            {
                SetProperty(ref _endDateTime, value, () => GetPropertyName(() => EndDateTime), new { EndDateTime });
            }
        }

        public bool ShowAll
        {
            get
            {
                return _showAll;
            }
            set
            {
                SetProperty(ref _showAll, value, () => GetPropertyName(() => ShowAll), new { ShowAll });
            }
        }
    }

}
