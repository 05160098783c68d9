/*
 * A WPF window that is the view half of a view/presenter pair for brokerage formulas: the
 * constructor builds a BrokerageFormulasPresenter, hands it this window, and makes the presenter
 * the DataContext for bindings. The presenter calls back through the view interface to open owned
 * dialogs for creating, editing and setting up formulas, to show errors and status reports, and to
 * ask the user for file paths. The dispatcher and Close are exposed through IDispatcherHost.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.BrokerageFormula;
using PortfolioManager.Util;


namespace Views
{
    [ViewName("BrokerageFormulas")]
    public sealed partial class BrokerageFormulasView : WindowLauncher, IBrokerageFormulaView, ICollectionView, IDispatcherHost
    {
        private readonly BrokerageFormulasPresenter _presenter;

        public BrokerageFormulasView(ViewContext2 viewContext)
        {
            InitializeComponent();
            // InitializeComponent runs first, so the presenter receives a view whose XAML elements
            // already exist, and the presenter exists before it becomes the DataContext.
            _presenter = new BrokerageFormulasPresenter(this, viewContext);

            DataContext = GetPresenter();
        }

        public BrokerageFormulasPresenter GetPresenter()
        {
            return _presenter;
        }

        #region Editors

        public void ShowNewBrokerageFormulaWindow(ViewContext2 viewContext, IObjectRepository<BrokerageFormulaObject> repository)
        {
            // The lambda defers building the window until DialogHelper calls it, and this window
            // becomes its owner.
            DialogHelper.ShowOwnedDialog(() => new BrokerageFormulaWindow(viewContext, repository), this);
        }

        public void ShowEditBrokerageFormulaWindow(ViewContext2 viewContext, IModelObjectSource<BrokerageFormulaObject> source)
        {
            // Editing uses a different window type, fed a model source rather than a repository.
            DialogHelper.ShowOwnedDialog(() => new BrokerageFormulaWindow2(viewContext, source), this);
        }

        public void ShowSetupParametersWindow(ViewContext2 viewContext, ModelKey<BrokerageFormulaObject> key)
        {
            DialogHelper.ShowOwnedDialog(() => new ObjectEditorWindow(viewContext, key), this);
        }

        #endregion

        #region Errors

        public void ShowErrors(Errors errors)
        {
            DialogHelper.ShowOwnedDialog(() => new ErrorsView2(errors), this);
        }

        public void ShowMessages(IEnumerable<OperationOutcome> items)
        {
            DialogHelper.ShowOwnedDialog(() => new StatusReportWindow(items), this);
        }

        #endregion

        #region Dialog

        /// <summary>
        /// Gives true and the chosen path only on a confirmed choice; otherwise filePath is null
        /// and the result is false.
        /// </summary>
        public bool ShowSaveFileDialog(string title, string fileName, out string filePath)
        {
            var dialog = new SaveFileDialog
            {
                Title = title,
                Filter = StringResolver.GetString(-997567480),
                FileName = fileName,
                DefaultExt = StringResolver.GetString(-997475774)
            };
            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool, so null and false both count as cancel.
            if (result == true)
            {
                filePath = dialog.FileName;
                return true;
            }

            filePath = null;
            return false;
        }

        public bool ShowOpenFileDialog(string title, out string filePath)
        {
            // Uses the same filter key as the save dialog, so both offer the same file types.
            var dialog = new OpenFileDialog
            {
                Title = title,
                Filter = StringResolver.GetString(-997567480)
            };
            var result = dialog.ShowDialog();

            if (result == true)
            {
                filePath = dialog.FileName;
                return true;
            }

            filePath = null;
            return false;
        }

        #endregion

        #region IDispatcherHost

        /// <summary>
        /// Forwards to the window's own Dispatcher so callers holding only IDispatcherHost can
        /// reach the UI thread.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher
        {
            get { return Dispatcher; }
        }

        void IDispatcherHost.Close()
        {
            // Forwards to the inherited Close.
            Close();
        }

        #endregion
    }
}
