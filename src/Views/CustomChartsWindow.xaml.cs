using System.Collections.Generic;
using System.Windows;

namespace Views
{
    /// <summary>
    /// Lists the main window's charts (its line chart panels); the chart chosen with Open is the one
    /// the main window then opens as a document.
    /// </summary>
    [ViewName("CustomCharts")]
    public sealed partial class CustomChartsWindow : LoggingWindowBase
    {
        public CustomChartsWindow(IEnumerable<IWindowDescriptor> charts)
        {
            Charts = charts;
            InitializeComponent();
            DataContext = this;
        }

        public IEnumerable<IWindowDescriptor> Charts { get; }

        /// <summary>
        /// Null unless a chart was chosen with Open.
        /// </summary>
        public IWindowDescriptor SelectedChart { get; private set; }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            SelectedChart = (IWindowDescriptor)chartList.SelectedItem;
            Close();
        }
    }
}
