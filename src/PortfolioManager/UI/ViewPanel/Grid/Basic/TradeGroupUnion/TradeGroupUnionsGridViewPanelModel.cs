/*
 * Holds the date range and show-all flag that a trade-group-union grid panel binds to, and passes
 * itself to a new TradeGroupUnionState when a working copy is asked for. Property setters go
 * through the base class's SetProperty, while the constructor writes the two date fields directly.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroupUnion
{
    public class TradeGroupUnionsGridViewPanelModel : SimpleBindableObject
    {
        public TradeGroupUnionsGridViewPanelModel()
        {
            ShowAll = true;
            // Begin is the current time minus DateOffsets.DefaultPeriod(). With a 30-day period it
            // falls 30 days before End, which reads the clock again just after.
            mBeginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            mEndDateTime = DateTime.Now;
        }

        public TradeGroupUnionState MakeWorkingCopy()
        {
            return new TradeGroupUnionState(this);
        }

        public DateTime BeginDateTime
        {
            get => mBeginDateTime;
            set
            {
                SetProperty(ref mBeginDateTime, value, () => nameof(BeginDateTime), new { BeginDateTime });
            }
        }

        public DateTime EndDateTime
        {
            get => mEndDateTime;
            set
            {
                SetProperty(ref mEndDateTime, value, () => nameof(EndDateTime), new { EndDateTime });
            }
        }

        public bool ShowAll
        {
            get => mShowAll;
            set
            {
                SetProperty(ref mShowAll, value, () => nameof(ShowAll), new { ShowAll });
            }
        }

        private DateTime mBeginDateTime;
        private DateTime mEndDateTime;
        private bool mShowAll;
    }
}
