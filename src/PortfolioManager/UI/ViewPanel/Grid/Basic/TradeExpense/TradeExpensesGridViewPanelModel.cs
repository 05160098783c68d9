/*
 * Holds the trade expenses grid's filter settings as bindable properties: a begin date, an end
 * date and a show-all flag. Setters write their backing fields through SetProperty from
 * SimpleBindableObject. MakeWorkingCopy hands the model to a new TradeExpensesWorkingCopy.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.TradeExpense
{
    public class TradeExpensesGridViewPanelModel : SimpleBindableObject
    {
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        private bool _showAll;



        /// <summary>
        /// DateTime.Now is read twice, so the end date can be a few ticks later than the instant
        /// the begin date was measured from.
        /// </summary>
        public TradeExpensesGridViewPanelModel()
        {
            ShowAll = true;
            _beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _endDateTime = DateTime.Now;
        }



        /// <summary>
        /// Each call returns a separate TradeExpensesWorkingCopy built from this model.
        /// </summary>
        public TradeExpensesWorkingCopy MakeWorkingCopy()
        {
            return new TradeExpensesWorkingCopy(this);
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
