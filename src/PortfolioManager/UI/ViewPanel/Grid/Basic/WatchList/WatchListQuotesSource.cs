using PortfolioManager.TickerDataUtil;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList
{
    /// <summary>
    /// Snapshot of the watch list panel's quote type, copied once at construction so one load uses a
    /// single type.
    /// </summary>
    public sealed class WatchListQuotesSource
    {
        private readonly TickerQuotesType m_QuotesType;

        public WatchListQuotesSource(WatchListGridViewPanelModel source)
        {
            m_QuotesType = source.TickerQuotesType;
        }

        public TickerQuotesType GetQuotesType()
        {
            return m_QuotesType;
        }
    }
}
