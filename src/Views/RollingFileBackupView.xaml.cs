/*
 * Window for choosing a backup from a set of rotated backup files; it builds its presenter from
 * itself and the given FileBackupRotator, makes that presenter the binding source, and exposes its
 * dispatcher and Close through IDispatcherHost.
 */
using PortfolioManager.Presenter.Backup;
using System.Windows.Threading;

namespace Views
{
    [ViewName("SelectRollingFileBackup")]
    public sealed partial class RollingFileBackupView : LoggingWindowBase, ISelectBackupView, IDispatcherHost
    {
        private readonly SelectRollingFileBackupPresenter _selectRollingFileBackupPresenter;

        public RollingFileBackupView(FileBackupRotator backupRotator)
        {
            InitializeComponent();

            // Created after InitializeComponent and before DataContext is assigned, so XAML
            // bindings resolve against this presenter.
            _selectRollingFileBackupPresenter = new SelectRollingFileBackupPresenter(this, backupRotator);
            DataContext = GetPresenter();
        }

        public SelectRollingFileBackupPresenter GetPresenter()
        {
            return _selectRollingFileBackupPresenter;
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
