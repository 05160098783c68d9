/*
 * Window that lists users and acts as the view for UsersPresenter, which is created with this
 * window and the license info and made the binding source. Bar item handlers open app settings,
 * print, and open the file at the data path in the shell; the public Show methods open owned
 * dialogs for currencies and for adding or editing a user. IsUserLicensed tries to open the main
 * window for a chosen user and, on success, makes it the application's main window.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.User;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace Views
{
    /// <summary>
    /// Interaction logic for UsersView.xaml
    /// </summary>
    [ViewName("Users")]
    public sealed partial class UsersView : LoggingWindowBase, IUserCollectionView, IDispatcherHost
    {
        private readonly UsersPresenter _presenter;

        public UsersView(LicenseInfo licenseInfo)
        {
            InitializeComponent();

            _presenter = new UsersPresenter(this, licenseInfo);
            DataContext = GetPresenter();
        }

        public UsersPresenter GetPresenter()
        {
            return _presenter;
        }


        /// <summary>
        /// Closes the startup splash screen once this window has loaded, but only if one is still
        /// showing.
        /// </summary>
        private void CloseSplash_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }
        }

        private void OpenAppSettings_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new AppSettingsWindow(), this);
        }

        private void PrintButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var printer = new ReportPrinter2(ModuleHost.GetInstance());
            printer.NotifyWindow(this);
        }

        public void ShowCurrencies()
        {
            DialogHelper.ShowOwnedDialog(() => new CurrencysView(), this);
        }

        public void ShowNewUserWindow(IObjectRepository<UserObject> userList)
        {
            DialogHelper.ShowOwnedDialog(() => new NewUserView(userList), this);
        }

        public void ShowEditUserWindow(IModelObjectSource<UserObject> user)
        {
            DialogHelper.ShowOwnedDialog(() => new EditUserWindow(user), this);
        }

        public bool IsUserLicensed(ModelKey<UserObject> source,
            LicenseInfo licenseInfo)
        {
            // Application.Current.MainWindow is replaced only when TryOpenWindowWithMessages
            // succeeds; otherwise the method returns false and leaves it unchanged.
            var loader = new WindowLoader<MainWindow2>(() => new MainWindow2(source, licenseInfo));
            MainWindow2 nextView;
            if (loader.TryOpenWindowWithMessages(out nextView, null))
            {
                Application.Current.MainWindow = nextView;
                return true;
            }
            return false;
        }

        private void OpenLog_Click(object sender, ItemClickEventArgs e)
        {
            // The path is checked first, so a missing file leads to an error box instead of a
            // shell launch.
            if (File.Exists(AppInfo.GetDataFilePath()))
            {
                ShellLauncher.OpenInShell(AppInfo.GetDataFilePath());
            }
            else
            {
                DXMessageBox.Show(this, @"Can not find the log file.", @"Can not find log",
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
            }
        }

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
