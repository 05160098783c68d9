/// <summary>
/// Wraps a stock chart view as a loadable chart panel. Series edits go straight to the view. The
/// panel also holds legend and anti-aliasing flags, which a settings registry reads and writes. The
/// flags reach the view only when RefreshChart copies them over, so a settings change shows nothing
/// until that call.
/// </summary>
public sealed class LineChartPanel : IChartLoader, IChartHost {
    private readonly Views.StockChartView chartView;
    private bool showLegend;
    public LineChartPanel() {
        chartView = new Views.StockChartView();
    }

    public System.Windows.UIElement Chart => chartView;

    public bool ShowLegend {
        get => showLegend;
        // The setter is private, so only this class can change the flag, and that includes the
        // setting lambdas in CreateSettings.
        private set => showLegend = value;
    }
    private bool antiAliasingEnabled;

    public bool GetAntiAliasingEnabled() {
        return antiAliasingEnabled;
    }

    private void SetAntiAliasingEnabled(bool enabled) {
        antiAliasingEnabled = enabled;
    }

    /// <summary>
    /// These three add a named series, remove one, and clear all series.
    /// </summary>
    public OptionalValue<Failure> AddSeries(string name, System.Collections.Generic.IEnumerable<TrackedValue<double>> values) {
        return chartView.AddSeries(name, values);
    }

    public OptionalValue<Failure> RemoveSeries(string name) {
        return chartView.RemoveSeries(name);
    }

    public OptionalValue<Failure> ClearSeries() {
        return chartView.ClearSeries();
    }

    /// <summary>
    /// Returns the view's update suspension, and the caller must dispose it so the view resumes
    /// updating.
    /// </summary>
    public System.IDisposable BeginLoad() {
        return chartView.SuspendUpdates();
    }

    public void RefreshChart() {
        // Both flags are pushed on every call, whether or not they changed.
        chartView.ShowLegend = ShowLegend;
        chartView.AntiAliasingEnabled = GetAntiAliasingEnabled();
    }

    public static PortfolioManager.ObjectSetting.IObjectSettings CreateSettings() {
        SettingsRegistry<LineChartPanel> settings = new SettingsRegistry<LineChartPanel>();
        // Each entry pairs a getter and setter lambda with three resolved strings. The final
        // argument is true for the legend and false for anti-aliasing.
        settings.AddBooleanSetting(StringResolver.GetString(-997536019), StringResolver.GetString(-997536034), StringResolver.GetString(-997537338), panel => panel.ShowLegend, (panel, value) => panel.ShowLegend = value, true);
        settings.AddBooleanSetting(StringResolver.GetString(-997536058), StringResolver.GetString(-997536095), StringResolver.GetString(-997537367), panel => panel.GetAntiAliasingEnabled(), (panel, value) => panel.SetAntiAliasingEnabled(value), false);
        return settings;
    }

    /// <summary>
    /// Returns a new engine label on every call, always set to the SciCharts engine type.
    /// </summary>
    public static ChartEngine CreateChartEngine() => new LineChartEngineLabel(PortfolioManager.UI.Chart.Line.LineChartEngineType.SciCharts);
}
