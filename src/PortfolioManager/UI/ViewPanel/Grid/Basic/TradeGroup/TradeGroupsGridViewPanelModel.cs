/*
 * Holds the trade groups grid's filter settings as bindable properties: a begin date, an end date
 * and a show-all flag. Setters write their backing fields through SetProperty from
 * SimpleBindableObject. MakeWorkingCopy passes the model to a new FilterSnapshot.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroup
{
    public class TradeGroupsGridViewPanelModel : SimpleBindableObject
    {
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        private bool _showAll;



        /// <summary>
        /// Only ShowAll goes through SetProperty; the dates go straight to their fields and span
        /// DefaultPeriod back from now.
        /// </summary>
        public TradeGroupsGridViewPanelModel()
        {
            ShowAll = true;
            _beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _endDateTime = DateTime.Now;
        }



        public FilterSnapshot MakeWorkingCopy()
        {
            return new FilterSnapshot(this);
        }



        public DateTime BeginDateTime
        {
            get
            {
                return _beginDateTime;
            }
            set
            {
                // The field goes by ref so SetProperty can store the value. The anonymous object
                // is evaluated first and carries the old BeginDateTime.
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
