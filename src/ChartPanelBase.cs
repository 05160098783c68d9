using System.Collections.Generic;
using System.Windows;
using PortfolioManager.Core;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.Chart.Line;
using PortfolioManager.UI.ViewPanel.Chart.Line;

/// <summary>
/// One named line of a chart panel: its points in date order.
/// </summary>
public sealed class SeriesData
{
    public string Label { get; set; }

    public IReadOnlyList<TrackedValue<double>> Points { get; set; }
}

/// <summary>
/// Base of the line chart panels: a line chart, drawn by the engine the user setting names, as the
/// view content and the quote type on the main bar. Each load yields a set of series, and every
/// series is drawn as one line, replacing the lines of the previous load.
/// </summary>
public abstract class ChartPanelBase : ViewModelBase<IEnumerable<SeriesData>>
{
    private readonly ViewContext2 m_Host;
    private readonly LazyDataContext m_Session;
    private readonly IChartLoader m_Chart;
    private readonly LineChartViewPanelModel m_LineChartModel;
    private TickerQuotesSource m_TickerQuotesOptions;

    protected ChartPanelBase(Window window, ViewContext2 host)
        : base(window, host.BackgroundTaskQueue)
    {
        m_Host = host;
        // Read-only session for the lists the derived panels offer on the main bar.
        m_Session = new LazyDataContext(host.GetUserKey(), false, false);
        // The chart engine is the one the user setting names.
        m_Chart = AppSettingsStore.Instance.UserGeneralSettings.LineChartEngineType == LineChartEngineType.SciCharts
            ? (IChartLoader)new LineChartPanel()
            : new LineChartViewModel();
        m_LineChartModel = new LineChartViewPanelModel();

        ViewPanelState().AddBar(StringResolver.GetString(-997584098), StringResolver.GetString(-997584123), 1);
        ViewPanelState().AddComboBox<LineChartViewPanelModel>(
            StringResolver.GetString(-997584098),
            StringResolver.GetString(-997584824),
            StringResolver.GetString(-997584845),
            typeof(TickerQuotesType),
            m_LineChartModel,
            m => m.TickerQuotesType,
            StringResolver.GetString(-997584123));
        ViewPanelState().ViewContent = m_Chart.Chart;
    }

    protected ViewContext2 GetHost()
    {
        return m_Host;
    }

    protected LazyDataContext GetSession()
    {
        return m_Session;
    }

    protected LineChartViewPanelModel GetLineChartModel()
    {
        return m_LineChartModel;
    }

    /// <summary>
    /// The quote type as it was when the current load started.
    /// </summary>
    protected TickerQuotesSource GetTickerQuotesOptions()
    {
        return m_TickerQuotesOptions;
    }

    protected override void SetLoadingState()
    {
        base.SetLoadingState();
        m_TickerQuotesOptions = m_LineChartModel.MakeWorkingCopy();
    }

    /// <summary>
    /// An empty result leaves the chart without lines. A series the chart refuses is reported on
    /// the main bar and the other series are still drawn.
    /// </summary>
    protected override void SetViewState(OptionalValue<IEnumerable<SeriesData>> result)
    {
        base.SetViewState(result);
        using (m_Chart.BeginLoad())
        {
            m_Chart.ClearSeries();
            if (!result.HasValue())
            {
                return;
            }

            foreach (SeriesData series in result.Value)
            {
                OptionalValue<Failure> failure = m_Chart.AddSeries(series.Label, series.Points);
                if (failure.HasValue())
                {
                    LogMessage(MessageType.Error, failure.Value.ErrorMessage);
                }
            }
        }
    }
}
