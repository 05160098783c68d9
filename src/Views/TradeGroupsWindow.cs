namespace Views {
    [ViewName("TradeGroups")]
    public sealed class TradeGroupsWindow : WindowLauncher, ITradeGroupView2, ICollectionView, IDispatcherHost, System.Windows.Markup.IComponentConnector {
        private readonly PortfolioManager.Presenter.TradeGroup.TradeGroupsPresenter presenter;
        private bool contentLoaded;
        public TradeGroupsWindow(ViewContext2 context) {
            InitializeComponent();
            presenter = new PortfolioManager.Presenter.TradeGroup.TradeGroupsPresenter(this, context);
            DataContext = GetPresenter();
        }
        public PortfolioManager.Presenter.TradeGroup.TradeGroupsPresenter GetPresenter() {
            return presenter;
        }
        public void ShowNewTradeGroupWindow(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.TradeGroupObject> repository) {
            DialogHelper.ShowOwnedDialog(new System.Func<System.Windows.Window>(() => new TradeGroupWindow(context, repository)), this);
        }
        public void ShowEditTradeGroupWindow(ViewContext2 context, IModelObjectSource<PortfolioManager.DatabaseModel.TradeGroupObject> source) {
            DialogHelper.ShowOwnedDialog(new System.Func<System.Windows.Window>(() => new EditTradeGroupWindow(context, source)), this);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997613257), System.UriKind.Relative);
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
    public sealed class StaticContentControl : NotifyingUserControl, System.Windows.Markup.IComponentConnector {
        private bool contentLoaded;
        public StaticContentControl() {
            InitializeComponent();
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997523634), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            contentLoaded = true;
        }
    }
    public sealed class StaticContentPanel : NotifyingUserControl, System.Windows.Markup.IComponentConnector {
        private bool contentLoaded;
        public StaticContentPanel() {
            InitializeComponent();
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997530426), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            contentLoaded = true;
        }
    }
    public sealed class FilePathSelector : NotifyingUserControl, System.Windows.Markup.IComponentConnector {
        internal System.Windows.Controls.Button browseButton;
        private bool contentLoaded;
        public FilePathSelector() {
            InitializeComponent();
        }
        public static readonly System.Windows.DependencyProperty SelectedFilePathProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997531894), typeof(string), typeof(FilePathSelector), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string SelectedFilePath {
            get {
                return (string)GetValue(SelectedFilePathProperty);
            }
            set {
                SetValue(SelectedFilePathProperty, value);
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997531661), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                browseButton = (System.Windows.Controls.Button)target;
                browseButton.Click += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) => {
                        var dialog = new System.Windows.Forms.OpenFileDialog();
                        if (!PathValidator.ValidatePath(SelectedFilePath).HasValue()) {
                            if (System.IO.File.Exists(SelectedFilePath)) {
                                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(SelectedFilePath);
                            }
                        }
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                            SelectedFilePath = dialog.FileName;
                        }
                    });
                return;
            }
            contentLoaded = true;
        }
    }
}
