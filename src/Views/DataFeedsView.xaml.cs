using System.Windows.Threading;
using PortfolioManager.Controller;
using PortfolioManager.Presenter.DataFeed;

namespace Views
{
    [ViewName("DataFeeds")]
    public sealed partial class DataFeedsWindow : WindowLauncher, IJournalView, ICollectionView, IDispatcherHost
    {
        private readonly DataFeedsPresenter _presenter;

        public DataFeedsWindow(ViewContext2 view)
        {
            InitializeComponent();
            // The presenter is created after InitializeComponent and before DataContext is set, so
            // bindings in the XAML resolve against a live presenter.
            _presenter = new DataFeedsPresenter(this, view);
            DataContext = GetPresenter();
        }

        public DataFeedsPresenter GetPresenter()
        {
            return _presenter;
        }

        public void ShowDataFeedWindow(ViewContext2 view, DataFeedManager2 manager)
        {
            // The dialog is built through a factory so the helper creates it and makes this window
            // its owner.
            DialogHelper.ShowOwnedDialog(() => new NewDataFeed(view, manager), this);
        }

        public void ShowActiveFeedWindow(ViewContext2 view, DataFeedManager2 manager, ActiveDataFeed dataFeed)
        {
            DialogHelper.ShowOwnedDialog(() => new ActiveFeedWindow(view, manager, dataFeed), this);
        }

        /// <summary>
        /// Explicit implementation hands the window's own dispatcher to callers that only hold the
        /// interface.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
