/*
 * A dialog window, registered under the key SelectTickerQuotesTypeToDelete, that builds its
 * presenter with itself as the argument and uses that presenter as its binding source. It also
 * gives out its Dispatcher and Close through an explicit IDispatcherHost implementation.
 */
using System.Windows.Threading;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors.Validation.Native;
using DevExpress.Xpf.Grid;

using PortfolioManager.Presenter;
using PortfolioManager.Presenter.Ticker;

namespace Views
{
    /// <summary>
    /// Interaction logic for SelectTickerQuotesTypeToDeleteView.xaml
    /// </summary>
    [DialogKey("SelectTickerQuotesTypeToDelete")]
    public sealed partial class SelectTickerQuotesTypeToDeleteView : LoggingWindowBase, IPresentedView, IDispatcherHost
    {
        private readonly SelectTickerQuotesTypeToDeletePresenter _presenter;

        public SelectTickerQuotesTypeToDeleteView()
        {
            InitializeComponent();
            _presenter = new SelectTickerQuotesTypeToDeletePresenter(this);
            // The presenter is built before DataContext is set, so the XAML bindings resolve
            // against the same instance that GetPresenter returns.
            DataContext = GetPresenter();
        }

        public SelectTickerQuotesTypeToDeletePresenter GetPresenter() => _presenter;

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() => Close();
    }
}
