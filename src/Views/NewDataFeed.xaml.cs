/*
 * Hosts the new data feed window, which hands its behaviour to a NewDataFeedPresenter and binds to
 * it. The presenter receives this window as its view, so it can open object or plugin settings
 * dialogs and reach the window's Dispatcher and Close through the interfaces.
 */
using System.Windows.Threading;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.ObjectSetting;
using PortfolioManager.Presenter.DataFeed;

namespace Views
{
    /// <summary>
    /// Interaction logic for NewDataFeed.xaml
    /// </summary>
    [ViewName("NewDataFeed")]
    public sealed partial class NewDataFeed : WindowLauncher, IObjectSettingsPageView, ICollectionView, IDispatcherHost
    {
        private readonly NewDataFeedPresenter pm_PresenterObject;

        public NewDataFeed(ViewContext2 portfolioManagerState, DataFeedManager2 dataFeedManager)
        {
            InitializeComponent();

            // The presenter must exist before DataContext is set, because Model returns this field
            // and would otherwise give the bindings null.
            pm_PresenterObject = new NewDataFeedPresenter(this, portfolioManagerState, dataFeedManager);
            DataContext = Model;
        }

        /// <summary>
        /// The model data used to bind to the view.
        /// </summary>
        public NewDataFeedPresenter Model { get { return pm_PresenterObject; } }

        public void ShowObjectSettingsDialog(IObjectSettings item)
        {
            // A factory is passed so DialogHelper builds the dialog itself and shows it owned by
            // this window.
            DialogHelper.ShowOwnedDialog(() => new ObjectSettingsDialog(item), this);
        }

        public void ShowPluginSettingsDialog(ICustomPluginSettings item)
        {
            item.ShowDialog();
        }

        /// <summary>
        /// The interface members are explicit, so the window's own Dispatcher and Close are reused
        /// without adding public members.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher
        {
            get { return Dispatcher; }
        }

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
