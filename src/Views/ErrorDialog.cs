namespace Views {
    [DialogKey("CrashReport")]
    public sealed class ErrorDialog : LoggingWindowBase, IImageViewer, IDispatcherHost, System.Windows.Markup.IComponentConnector {
        private readonly PortfolioManager.Presenter.CrashReport.CrashReportPresenter presenter;
        internal System.Windows.Controls.Image screenshotImage;
        private bool contentLoaded;

        /// <summary>
        /// The crash report for an exception. The message is not kept: the report window shows the
        /// exception itself, and the callers that log the failure log the message with it.
        /// </summary>
        public ErrorDialog(string message, System.Exception exception, System.Windows.Window owner)
            : this(new ErrorReportModel(exception), owner) {
        }

        public ErrorDialog(ErrorReportModel crashReport, System.Windows.Window owner = null) {
            if (owner != null) {
                this.Owner = owner;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            this.InitializeComponent();
            presenter = new PortfolioManager.Presenter.CrashReport.CrashReportPresenter(this, crashReport);
            this.DataContext = GetPresenter();
        }

        public PortfolioManager.Presenter.CrashReport.CrashReportPresenter GetPresenter() => presenter;

        public void SetScreenshot(System.Windows.Media.Imaging.BitmapImage img) => screenshotImage.Source = img;

        public bool TryGetSavePath(string first, string second, out string path) {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog {
                DefaultExt = StringResolver.GetString(-997567193),
                Filter = StringResolver.GetString(-997567216),
                FileName = string.Format(StringResolver.GetString(-997541136), first, second),
            };
            if (dialog.ShowDialog() == true) {
                path = dialog.FileName;
                return true;
            }
            else {
                path = null;
                return false;
            }
        }

        public System.IDisposable ShowLoadingIndicator() {
            LoadingWindow loadWindow = new LoadingWindow {
                LoadingMessage = StringResolver.GetString(-997566980)
            };
            loadWindow.Show();
            return new WindowScope(loadWindow);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997566993), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                this.screenshotImage = (System.Windows.Controls.Image)target;
            }
            else {
                this.contentLoaded = true;
            }
        }

        System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;
        void IDispatcherHost.Close() => Close();
    }
}
