namespace Views {
    [ViewName("EditDataFeed")]
    public sealed class ActiveFeedWindow : WindowLauncher, IObjectSettingsDialogView, ICollectionView, IDispatcherHost, System.Windows.Markup.IComponentConnector {
        private readonly PortfolioManager.Presenter.DataFeed.EditDataFeedPresenter presenter;
        private bool contentLoaded;
        public ActiveFeedWindow(ViewContext2 context, DataFeedManager2 manager, PortfolioManager.Controller.ActiveDataFeed activeDataFeed) {
            InitializeComponent();
            presenter = new PortfolioManager.Presenter.DataFeed.EditDataFeedPresenter(this, context, manager, activeDataFeed);
            DataContext = GetPresenter();
        }
        public PortfolioManager.Presenter.DataFeed.EditDataFeedPresenter GetPresenter() {
            return presenter;
        }
        public void ShowObjectSettingsDialog(PortfolioManager.ObjectSetting.IObjectSettings settings) {
            DialogHelper.ShowOwnedDialog(new System.Func<System.Windows.Window>(() => new ObjectSettingsDialog(settings)), this);
        }
        public void ShowPluginSettingsDialog(PortfolioManager.DataFeed.Core.Plugin.Setting.ICustomPluginSettings settings) {
            settings.ShowDialog();
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997564698), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            contentLoaded = true;
        }
        System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher {
            get {
                return Dispatcher;
            }
        }
        void IDispatcherHost.Close() {
            Close();
        }
    }
}
