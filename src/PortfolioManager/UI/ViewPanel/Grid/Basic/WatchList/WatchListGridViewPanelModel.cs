/*
 * Holds the quote type chosen for the watch-list grid panel, and passes this model to a new
 * WatchListQuotesSource on each MakeWorkingCopy call.
 */
using System.Linq.Expressions;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList
{
    public class WatchListGridViewPanelModel : SimpleBindableObject
    {
        public WatchListQuotesSource MakeWorkingCopy()
        {
            return new WatchListQuotesSource(this);
        }

        public TickerQuotesType TickerQuotesType
        {
            get => mTickerQuotesType;
            set
            {
                SetProperty(ref mTickerQuotesType, value, () => nameof(TickerQuotesType), new { TickerQuotesType });
            }
        }

        /// <summary>
        /// No constructor sets this, so it starts at the enum's default value.
        /// </summary>
        private TickerQuotesType mTickerQuotesType;
    }
}
