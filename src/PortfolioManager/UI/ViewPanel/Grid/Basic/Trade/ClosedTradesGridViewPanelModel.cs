/*
 * Holds the closed-trades grid's filter settings as bindable properties: a begin date, an end date
 * and a show-all flag. Each is kept in a backing field and written through SetProperty inherited
 * from SimpleBindableObject. MakeWorkingCopy passes the model itself to a new
 * ClosedTradesSnapshot.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Trade
{
    public class ClosedTradesGridViewPanelModel : SimpleBindableObject
    {
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        private bool _showAll;



        /// <summary>
        /// ShowAll goes through its property, but the dates are written straight to their fields,
        /// so only the flag passes through SetProperty here. The window ends now and starts
        /// DefaultPeriod earlier: with a 30-day period, opening on the 31st at noon gives the 1st
        /// at noon to the 31st at noon.
        /// </summary>
        public ClosedTradesGridViewPanelModel()
        {
            ShowAll = true;
            _beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _endDateTime = DateTime.Now;
        }



        public ClosedTradesSnapshot MakeWorkingCopy()
        {
            return new ClosedTradesSnapshot(this);
        }



        public DateTime BeginDateTime
        {
            get
            {
                return _beginDateTime;
            }
            set
            {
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
