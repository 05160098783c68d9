/*
 * Stores the ticker quotes type read from a line chart panel model at construction; later changes
 * to the model's property are not picked up.
 */
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Chart.Line;

public sealed class TickerQuotesSource {
    private readonly TickerQuotesType _tickerQuotesType;

    public TickerQuotesSource(LineChartViewPanelModel model) {
        _tickerQuotesType = model.TickerQuotesType;
    }

    public TickerQuotesType GetTickerQuotes() {
        return _tickerQuotesType;
    }
}
