using System.Collections.Generic;
using System.Windows.Threading;

namespace Views
{
    /// <summary>
    /// Window that lists the outcomes of an operation (status messages, with a link to the error
    /// report of each failed row) through a StatusReport view model.
    /// </summary>
    public sealed class MessagesWindow : LoggingWindowBase, IViewModelHost, IDispatcherHost
    {
        private readonly StatusReport viewModel;

        public MessagesWindow(IEnumerable<OperationOutcome> rows)
        {
            viewModel = new StatusReport(this, rows);
            DataContext = GetViewModel();
            Width = 600;
            Height = 400;
            Content = new StatusMessagesView { StatusMessages = viewModel.StatusMessages };
        }

        public StatusReport GetViewModel()
        {
            return viewModel;
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() => Close();
    }
}
