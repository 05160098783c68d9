/*
 * Abstract window base that opens the new and edit CSV data column dialogs, each owned by this
 * window, and exposes its own dispatcher and Close through the explicit IDispatcherHost members.
 * The factory lambdas defer building each dialog until the helper shows it.
 */
namespace Views {
    public abstract partial class ImportColumnDialogBase : WindowLauncher, ICsvColumnView, ICollectionView, IDispatcherHost {
        protected ImportColumnDialogBase() {
            InitializeComponent();
        }
        public void ShowNewCsvDataColumnWindow(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject> source) {
            DialogHelper.ShowOwnedDialog(() => new NewCsvDataColumnWindow(context, source), this);
        }
        public void ShowEditCsvDataColumnWindow(ViewContext2 context, IObjectCollection<PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject, PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject> mapping) {
            DialogHelper.ShowOwnedDialog(() => new CsvDataColumnEditWindow(context, mapping), this);
        }
        /// <summary>
        /// Explicit implementation, so interface callers get the window's own Dispatcher while the
        /// public Dispatcher property stays as it is.
        /// </summary>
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
