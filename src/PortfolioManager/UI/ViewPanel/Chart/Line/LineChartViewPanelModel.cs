/*
 * Holds the chosen ticker quote type for the line chart. MakeWorkingCopy passes this model to the
 * TickerQuotesSource constructor.
 */
using PortfolioManager.TickerDataUtil;
using PortfolioManager.Util.Binding;


namespace PortfolioManager.UI.ViewPanel.Chart.Line
{
    public class LineChartViewPanelModel : SimpleBindableObject
    {
        private TickerQuotesType _tickerQuotesType;

        public TickerQuotesSource MakeWorkingCopy()
        {
            return new TickerQuotesSource(this);
        }

        public TickerQuotesType TickerQuotesType
        {
            get { return _tickerQuotesType; }
            set { SetProperty(ref _tickerQuotesType, value, () => TickerQuotesType); }
        }
    }
}
