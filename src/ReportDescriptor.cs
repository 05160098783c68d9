/// <summary>
/// Supplies a window's name and description from text cached on MaximumDrawdownChartPanel, plus a
/// factory that builds a separate panel for the captured window and context on each call.
/// </summary>
public sealed class ReportDescriptor : IWindowDescriptor
{
    public string Name
    {
        get { return MaximumDrawdownChartPanel.CachedTextFirst; }
    }

    public string Description
    {
        get { return MaximumDrawdownChartPanel.CachedTextSecond; }
    }

    public System.Func<IDataRequest> CreateFactory(System.Windows.Window parentWindow, ViewContext2 context) => () =>
    {
        var panel = new MaximumDrawdownChartPanel(parentWindow, context);
        // Every new panel starts loading before it is handed out.
        panel.LoadView();
        return panel;
    };
}
