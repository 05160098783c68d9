/*
 * Hosts the data-feed screen as a WPF window. The constructor loads the XAML, builds a
 * DataFeedsPresenter around this window and the context, and makes that presenter the binding
 * source. The presenter can call back through the two show methods to open owned dialogs, and
 * through IDispatcherHost to reach the window's dispatcher or close it.
 */
using System.Windows.Threading;
using PortfolioManager.Controller;
using PortfolioManager.Presenter.DataFeed;

namespace Views
{
    [ViewName("DataFeeds")]
    public sealed partial class DataFeedsWindow : WindowLauncher, IJournalView, ICollectionView, IDispatcherHost
    {
        private readonly DataFeedsPresenter _presenter;

        public DataFeedsWindow(ViewContext2 context)
        {
            InitializeComponent();
            _presenter = new DataFeedsPresenter(this, context);
            // The presenter has to be created first, because DataContext is read back from the
            // field it is stored in.
            DataContext = GetPresenter();
        }

        public DataFeedsPresenter GetPresenter()
        {
            return _presenter;
        }

        public void ShowDataFeedWindow(ViewContext2 context, DataFeedManager2 manager)
        {
            DialogHelper.ShowOwnedDialog(() => new NewDataFeed(context, manager), this);
        }

        public void ShowActiveFeedWindow(ViewContext2 context, DataFeedManager2 manager, ActiveDataFeed dataFeed)
        {
            DialogHelper.ShowOwnedDialog(() => new ActiveFeedWindow(context, manager, dataFeed), this);
        }

        /// <summary>
        /// Explicit implementations hand the window's own Dispatcher and Close to callers holding
        /// the interface.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
