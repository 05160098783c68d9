namespace Views
{
    using System.Windows.Threading;

    using PortfolioManager.Presenter.License;

    /// <summary>
    ///     InstallAuthenticatedLicenseView.xaml 的交互逻辑
    /// </summary>
    [ViewName("InstallAuthenticatedLicense")]
    public sealed partial class InstallAuthenticatedLicenseView : LoggingWindowBase, IStringResolver, IDispatcherHost
    {
        private InstallAuthenticatedLicensePresenter presenter;

        /// <summary>
        /// Setup is delegated to Initialize, which receives the licence provider, field mapper and
        /// licence to install.
        /// </summary>
        public InstallAuthenticatedLicenseView(ResourceLicenseProvider licenseProvider, IFieldMapper fieldMapper, ActivationLicense license)
        {
            this.Initialize(licenseProvider, fieldMapper, license);
        }

        /// <summary>
        /// Exposes the presenter that drives the licence installation.
        /// </summary>
        public InstallAuthenticatedLicensePresenter Presenter()
        {
            return this.presenter;
        }

        /// <summary>
        /// Explicit implementation so the presenter reaches the window's WPF dispatcher through
        /// IDispatcherHost rather than the concrete view.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher
        {
            get
            {
                return this.Dispatcher;
            }
        }
    }
}
