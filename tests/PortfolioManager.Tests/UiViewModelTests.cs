using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList;
using Xunit;

namespace PortfolioManager.Tests
{
    public class UiViewModelTests
    {
        // The watch list loads quotes of the type chosen when the load starts: the panel hands out
        // a working copy, and a later change on the toolbar does not reach a running load.
        [Fact]
        public void WatchListLoadKeepsTheQuoteTypeChosenAtItsStart()
        {
            var panel = new WatchListGridViewPanelModel { TickerQuotesType = TickerQuotesType.Realtime };
            var load = panel.MakeWorkingCopy();
            panel.TickerQuotesType = TickerQuotesType.EndOfDay;
            Assert.Equal(TickerQuotesType.Realtime, load.GetQuotesType());
            Assert.Equal(TickerQuotesType.EndOfDay, panel.MakeWorkingCopy().GetQuotesType());
        }
    }
}
