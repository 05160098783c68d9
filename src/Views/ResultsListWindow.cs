namespace Views
{
    /// <summary>
    /// The alert results panel (AlertsViewModel: the results grid with select all, unselect all and
    /// delete marked) in a window of its own; opened from the main window's View Alerts item.
    /// </summary>
    public sealed class ResultsListWindow : LoggingWindowBase
    {
        private readonly AlertsViewModel alertResults;

        public ResultsListWindow(ViewContext2 context)
        {
            alertResults = new AlertsViewModel(this, context);
            Content = alertResults.ViewPanelState();
            alertResults.LoadView();
        }
    }
}
