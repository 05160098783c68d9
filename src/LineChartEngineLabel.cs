/*
 * Supplies a line-chart header built once from the chart type, so Label returns the same string on
 * every call.
 */
using PortfolioManager.UI.Chart.Line;

public sealed class LineChartEngineLabel : ChartEngine
{
    private readonly string CHART_HEADER;

    public LineChartEngineLabel(LineChartEngineType chartType)
    {
        CHART_HEADER = string.Format("Line: {0}", chartType);
    }

    public string Label()
    {
        return CHART_HEADER;
    }
}
