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

        // The accounts grid loads from the settings taken when the load starts. It opens on
        // the last DefaultPeriod with every account shown; a later toolbar change waits for the
        // next load.
        [Fact]
        public void AccountsGridLoadUsesTheRangeTakenAtItsStart()
        {
            var panel = new PortfolioManager.UI.ViewPanel.Grid.Basic.Account.AccountsGridViewPanelModel();
            Assert.True(panel.ShowAll);
            Assert.InRange(panel.EndDateTime - panel.BeginDateTime - DateOffsets.DefaultPeriod(), System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1));

            var load = panel.MakeWorkingCopy();
            panel.ShowAll = false;
            panel.BeginDateTime = new System.DateTime(2020, 1, 1);
            Assert.True(load.GetShowAll());
            Assert.NotEqual(new System.DateTime(2020, 1, 1), load.GetBeginDateTime());
            Assert.False(panel.MakeWorkingCopy().GetShowAll());
        }

        // Sending a crash report uses the address the user typed as sender only when it is
        // one plain address; anything else falls back to the report's default sender.
        [Fact]
        public void CrashReportSenderMustBeOnePlainAddress()
        {
            Assert.True(PortfolioManager.Presenter.CrashReport.EmailValidator.IsValid("trader@example.com", true));
            Assert.False(PortfolioManager.Presenter.CrashReport.EmailValidator.IsValid("trader", true));
            Assert.False(PortfolioManager.Presenter.CrashReport.EmailValidator.IsValid("trader@", true));
            Assert.False(PortfolioManager.Presenter.CrashReport.EmailValidator.IsValid("a@b.com, c@d.com", true));
            Assert.False(PortfolioManager.Presenter.CrashReport.EmailValidator.IsValid("händler@example.com", false));
        }
    }
}
