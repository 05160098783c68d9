/*
 * A WPF window that serves as the view for CSV data templates. The constructor builds a
 * CsvDataTemplatesPresenter, hands it the window as its view, and makes that presenter the binding
 * DataContext. The interface methods open owned dialogs for adding or editing templates, showing
 * errors and summarising processed operations, and ask the user for .json file paths. The file
 * dialogs return the chosen path through an out parameter, or false with a null path on cancel.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Win32;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.Presenter.CsvDataTemplate;
using PortfolioManager.Util;

namespace Views
{
    /// <summary>
    /// Interaction logic for CsvDataTemplate.xaml
    /// </summary>
    [DialogKey("CsvDataTemplates")]
    public sealed partial class CsvDataTemplate : WindowLauncher, ICsvTemplateView, ICollectionView, IDispatcherHost {

        private readonly CsvDataTemplatesPresenter _presenter;
        public CsvDataTemplate(ViewContext2 context) {
            InitializeComponent();
            // The presenter must exist before DataContext is set, since bindings resolve against
            // it.
            _presenter = new CsvDataTemplatesPresenter(this, context);
            DataContext = GetPresenter();
        }

        public CsvDataTemplatesPresenter GetPresenter() {
            return _presenter;
        }

        public void AddDataTemplateDialog(ViewContext2 context, IObjectRepository<CsvDataTemplateObject> repository)
        {
            // Each dialog is passed as a factory lambda, so the window is only created inside the
            // helper, with this window as owner.
            DialogHelper.ShowOwnedDialog(() => new CsvDataTemplateWindow(context, repository), this);
        }

        public void EditDataTemplateDialog(ViewContext2 context, IModelCollection<CsvDataTemplateObject, CsvDataTemplateObject> templates)
        {
            DialogHelper.ShowOwnedDialog(() => new CsvDataTemplateEditor(context, templates), this);
        }

        public void ShowErrorPopup(Errors errors) {
            DialogHelper.ShowOwnedDialog(() => new ErrorsView2(errors), this);
        }

        public void ShowProcessedSummaryPopup(IEnumerable<OperationOutcome> summaries) {
            DialogHelper.ShowOwnedDialog(() => new StatusReportWindow(summaries), this);
        }

        public bool ShowSaveFileDialog(string title, string subtitle, out string fileName)
        {
            const string extension = ".json";
            // The subtitle is the suggested file name, and the .json extension is added when the
            // user types none.
            SaveFileDialog sfd = new SaveFileDialog
            {
                Title = title,
                Filter = $"json Files (*{extension})|*{extension}",
                FileName = subtitle,
                DefaultExt = extension
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both cancel
            // (false) and null as no choice.
            if (sfd.ShowDialog() == true) {
                fileName = sfd.FileName;
                return true;
            }

            // An out parameter must be assigned on every path, so a cancelled dialog still yields
            // null.
            fileName = null;
            return false;
        }

        public bool ShowOpenFileDialog(string title, out string fileName)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Title = title,
                Filter = "json Files (*.json)|*.json"
            };
            if (ofd.ShowDialog() == true)
            {
                fileName = ofd.FileName;
                return true;
            }

            fileName = null;
            return false;
        }

        /// <summary>
        /// Explicit implementation lets IDispatcherHost callers reach the window's Dispatcher
        /// without a public member of the same name clashing with the inherited one.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() {
            Close();
        }
    }
}
