/*
 * Shows the instrument formula objects held in the session's formula cache and lets the user add,
 * edit, remove, import and export them, and set or clear the current user's default. Handlers that
 * act on the selection first pass SelectedInstrumentFormulaObject to
 * ValidationHelpers.ValidateInstrumentFormula and do nothing if it returns false. Handlers that
 * change data call CommitChanges on the session's unit of work after their action, often after an
 * owned dialog. Import reads a chosen file, routes errors and conflicts to report dialogs, and
 * then notifies the cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace Views
{
    /// <summary>
    /// Interaction logic for InstrumentFormulaObjectEditor.xaml
    /// </summary>
    [ViewName("InstrumentFormulas")]
    public sealed partial class InstrumentFormulaWindow : SessionWindowBase
    {
        /// <summary>
        /// Backing field for SelectedInstrumentFormulaObject, written only through the setter's
        /// SetProperty call, which also receives the property name and a ValueHolder built from the
        /// value held before the assignment.
        /// </summary>
        private InstrumentFormulaObject _selectedInstrumentFormulaObject;

        public InstrumentFormulaWindow(ViewContext2 portfolioManagerState) : base(portfolioManagerState, true)
        {
            InitializeComponent();
        }

        /// <summary>
        /// A list containing all instrument formula objects.
        /// </summary>
        public SortableBindingList<InstrumentFormulaObject> InstrumentFormulaObjects => Session.GetInstrumentFormulaCache().GetFormulaSet().DatabaseModelObjectCollection;

        /// <summary>
        /// Gets/sets the currently selected object.
        /// </summary>
        public InstrumentFormulaObject SelectedInstrumentFormulaObject { get => _selectedInstrumentFormulaObject; set => this.SetProperty(ref _selectedInstrumentFormulaObject, value, () => this.GetPropertyName(() => SelectedInstrumentFormulaObject), new ValueHolder<InstrumentFormulaObject>(SelectedInstrumentFormulaObject)); }

        /// <summary>
        /// Opens FormulaEditorWindow over the cache's formula object set. The commit after the
        /// dialog call is unconditional, because no dialog result is checked.
        /// </summary>
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            var formulaView = Session.GetInstrumentFormulaCache().GetFormulaObjectSet();
            DialogHelper.ShowOwnedDialog(() => new FormulaEditorWindow(PortfolioManagerState, formulaView), this);
            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        }

        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit works on the nested formula collection the cache returns for the selected
            // object rather than on the object itself.
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject))
            {
                DialogHelper.ShowOwnedDialog(() => new EditInstrumentFormulaWindow(PortfolioManagerState, Session.GetInstrumentFormulaCache().GetNestedFormulaCollection(SelectedInstrumentFormulaObject)), this);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject))
            {
                if (ValidationHelpers.ConfirmYesNo(this))
                {
                    // The change log writer is created for the same formula set before the
                    // selected item is deleted from it and the deletion is committed.
                    InstrumentFormulaCache.CreateChangeLogWriter(Session.UserObject, Session.GetInstrumentFormulaCache().GetFormulaSet());
                    Session.GetInstrumentFormulaCache().GetFormulaSet().DeleteItem(SelectedInstrumentFormulaObject);
                    Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                }
            }
        }

        private void buttonMakeDefault_Click(object sender, RoutedEventArgs e)
        {
            // The IsDefaultForCurrentUser check makes this handler act only on an object that is
            // not yet the user's default, so no call or commit happens for one that already is.
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject) && SelectedInstrumentFormulaObject.IsDefaultForCurrentUser == false)
            {
                UserManager.SetDefaultInstrument(Session.UserObject, SelectedInstrumentFormulaObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void buttonMakeUnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the make-default handler: the default is cleared only when the selected
            // object currently is the user's default.
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject) && SelectedInstrumentFormulaObject.IsDefaultForCurrentUser)
            {
                UserManager.ClearDefaultInstrument(Session.UserObject, SelectedInstrumentFormulaObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void ImportData(object sender, RoutedEventArgs e)
        {
            // If the user cancels the open dialog, TryImportCSVFile returns false and nothing is
            // read or refreshed.
            if (TryImportCSVFile("Select Import File", out string path))
            {
                // The whole file is read into memory as one string before parsing.
                var file = System.IO.File.ReadAllText(path);

                // ReadInstrumentFormula parses the text for the current user key, and Dispatch
                // takes one handler for an error outcome and one for a conflict outcome. Each
                // handler shows its dialog only when there is something to report.
                FormulaXml
                    .ReadInstrumentFormula(PortfolioManagerState.GetUserKey(), file)
                    .Dispatch(
                        errors =>
                        {
                            if (errors.HasErrors)
                            {
                                DisplayImportErrors(errors);
                            }
                        }, 
                        conflicts =>
                        {
                            if (conflicts.Any())
                            {
                                DisplayConflicts(conflicts);
                            }
                        }
                    );
                
                // The cache is notified after dispatch whichever handler ran, so even a failed
                // import triggers OnRelevantChange. No unit-of-work commit is made here.
                Session.GetInstrumentFormulaCache().OnRelevantChange();
            }
        }

        private void DisplayImportErrors(Errors errors)
        {
            DialogHelper.ShowOwnedDialog(
                () => new ErrorsView2(errors), 
                this
            );
        }

        private void DisplayConflicts(IEnumerable<OperationOutcome> conflicts)
        {
            DialogHelper.ShowOwnedDialog(
                () => new StatusReportWindow(conflicts),
                this
            );
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, and only true counts as a choice. False or null sets
        /// path to null and returns false. TryImportCSVFile follows the same pattern for opening a
        /// file.
        /// </summary>
        private bool TrySelectExportPath(string title, string defaultFileName, out string path)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = title,
                Filter = "CSV files (*.csv)|*.csv",
                FileName = defaultFileName,
                DefaultExt = ".csv"
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                path = dialog.FileName;
                return true;
            }

            path = null;
            return false;
        }

        private bool TryImportCSVFile(string title, out string path)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = title,
                Filter = "CSV files (*.csv)|*.csv"
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                path = dialog.FileName;
                return true;
            }

            path = null;
            return false;
        }

        private void buttonExportInstrumentFormula_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject))
            {
                // The export text is built before the save dialog opens, so it is produced even if
                // the user then cancels.
                string exportText = FormulaXml.WriteInstrumentFormula(Session, SelectedInstrumentFormulaObject);
                
                // The suggested file name is the formula's name with the extension appended, for
                // example "Rates" gives "Rates.csv".
                string defaultFileName = SelectedInstrumentFormulaObject.Name + ".csv";
                if (TrySelectExportPath("Export Instrument Formula", defaultFileName, out string path))
                {
                    System.IO.File.WriteAllText(path, exportText);
                }
            }
        }

        private void buttonExportInstrumentFormulaUsage_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateInstrumentFormula(this, SelectedInstrumentFormulaObject))
            {
                // Opens ObjectEditorWindow keyed by the selected formula's
                // TypeSafeInstrumentFormulaObjectID. This handler writes no file and makes no
                // commit.
                DialogHelper.ShowOwnedDialog(
                    () => new ObjectEditorWindow(
                        PortfolioManagerState, 
                        SelectedInstrumentFormulaObject.TypeSafeInstrumentFormulaObjectID
                    ),
                    this
                );
            }
        }
    }
}
