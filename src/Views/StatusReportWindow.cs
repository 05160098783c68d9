/*
 * A window that wraps a set of operation outcomes in a StatusReport view model and shows it
 * through data binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Views
{
    public sealed partial class StatusReportWindow
        : LoggingWindowBase, IViewModelHost,
            IDispatcherHost
    {
        private readonly StatusReport statusReport;

        public StatusReportWindow(
            IEnumerable<OperationOutcome> outcomes)
        {
            InitializeComponent();

            // The window passes itself as the report's host.
            statusReport = new StatusReport(this, outcomes);
            // DataContext is assigned only after the report exists, so bindings resolve against
            // it.
            DataContext = GetViewModel();
        }

        public StatusReport GetViewModel()
        {
            return statusReport;
        }
    }
}
