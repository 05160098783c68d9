/*
 * Presents the list of custom grids with commands to create, edit, delete, set up parameters,
 * import from a file and export to a file. Grid data comes from the session's custom grid view
 * controller, and create, edit and delete end by committing its unit of work. Import reads a whole
 * file as text and passes it with the user key to CustomGridXml, routing the result to an error
 * display or a message display, then notifies the controller of a change. Export serialises the
 * validated selection and writes it to a path chosen in a save dialog.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace PortfolioManager.Presenter.CustomGrid
{
    public class CustomGridsPresenter : PortfolioViewModelBase<IImportErrorView>
    {
        /// <summary>
        /// Backing field for the selected grid; null until the view sets it, and edit, delete,
        /// setup and export all validate it first.
        /// </summary>
        CustomGridObject _selectedCustomGridObject;
        private readonly ICommand _newCustomGridCommand;
        private readonly ICommand _editCustomGridCommand;
        private readonly ICommand _deleteCustomGridCommand;
        private readonly ICommand _setupParametersCommand;
        private readonly ICommand _importCustomGridCommand;
        private readonly ICommand _exportCustomGridCommand;

        public CustomGridsPresenter(IImportErrorView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            // Every command is created once in the constructor and held in a readonly field, so
            // the getters below return stable instances for binding.
            _setupParametersCommand = new RelayCommand(SetupParametersExecute);
            _newCustomGridCommand = new RelayCommand(() =>
            {
                var customGridObject = Session.GetCustomGridViewController().GetCustomGridObjectSet();
                GetModel().ShowNewCustomGridWindow(PortfolioManagerState, customGridObject);
                Session.GetCustomGridViewController().GetUnitOfWorkProvider().CommitChanges();
            });
            _editCustomGridCommand = new RelayCommand(() =>
            {
                // Edit runs only for a validated selection. The controller relates the selected
                // object before the model receives it, and the list's session is then committed.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCustomGridObject))
                {
                    var customGridObject = Session.GetCustomGridViewController().GetNestedCustomGridCollection(SelectedCustomGridObject);
                    GetModel().ShowEditCustomGridWindow(PortfolioManagerState, customGridObject);
                    Session.GetCustomGridViewController().GetUnitOfWorkProvider().CommitChanges();
                }
            });
            _deleteCustomGridCommand = new RelayCommand(DeleteCustomGridExecute);
            _importCustomGridCommand = new RelayCommand(ImportCustomGridCommandExecute);
            _exportCustomGridCommand = new RelayCommand(ExportCustomGridCommandExecute);
        }
        public CustomGridObject SelectedCustomGridObject
        {
            get { return _selectedCustomGridObject; }
            // The ValueHolder wraps the value read before assignment, i.e. the previous selection,
            // which SetProperty receives alongside the new one.
            set { SetProperty(ref _selectedCustomGridObject, value, PropertyOfSelectedCustomGridObject, new ValueHolder<CustomGridObject>(SelectedCustomGridObject)); }
        }
        public SortableBindingList<CustomGridObject> CustomGridObjects
        {
            get
            {
                // Reads the controller's collection on each get, so the view sees the collection
                // the controller currently holds.
                return Session.GetCustomGridViewController().GetCustomGridViews().DatabaseModelObjectCollection;
            }
        }
        public ICommand SetupParametersCommand { get { return _setupParametersCommand; } }
        public ICommand NewCustomGridCommand { get { return _newCustomGridCommand; } }
        public ICommand EditCustomGridCommand { get { return _editCustomGridCommand; } }
        public ICommand DeleteCustomGridCommand { get { return _deleteCustomGridCommand; } }
        public ICommand ImportCustomGridCommand { get { return _importCustomGridCommand; } }
        public ICommand ExportCustomGridCommand { get { return _exportCustomGridCommand; } }

        private void DeleteCustomGridExecute()
        {
            // && short-circuits, so the confirmation prompt appears only after the selection has
            // passed validation.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCustomGridObject) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
            {
                // The change log writer is set up for the user and the grid collection before the
                // item is removed from that collection.
                CustomGridViewController.CreateChangeLogWriter(Session.UserObject, Session.GetCustomGridViewController().GetCustomGridViews());
                Session.GetCustomGridViewController().GetCustomGridViews().DeleteItem(SelectedCustomGridObject);
                Session.GetCustomGridViewController().GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void SetupParametersExecute()
        {
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCustomGridObject))
            {
                GetModel().ShowSetupParametersWindow(PortfolioManagerState, SelectedCustomGridObject);
            }
        }

        private void ImportCustomGridCommandExecute()
        {
            string path;
            // On cancel the dialog returns false and nothing is read or notified; path is used
            // only when it returns true.
            if (GetModel().ShowOpenFileDialog(Strings.CustomGrid, out path))
            {
                // Reads the whole file into memory as one string; an exception from
                // File.ReadAllText propagates out of the command, since nothing here catches it.
                var customGridJSON = File.ReadAllText(path);
                // Dispatch takes two handlers: the first receives the Errors result, the second
                // the imported objects, whose messages are shown only when at least one object was
                // imported.
                CustomGridXml.ImportCustomGrid(PortfolioManagerState.GetUserKey(), customGridJSON)
                    .Dispatch(
                        ShowImportErrors,
                        (importedObjects) =>
                        {
                            if (importedObjects.Any())
                            {
                                GetModel().ShowMessages(importedObjects);
                            }
                        }
                      );
                // Runs after Dispatch whichever handler was chosen, so the controller is told of a
                // change even when the import reported errors.
                Session.GetCustomGridViewController().OnRelevantChange();
            }
        }
        private void ExportCustomGridCommandExecute()
        {
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCustomGridObject))
            {
                // The export text is built before the save dialog opens, so it is discarded if the
                // user cancels.
                string json = CustomGridXml.ExportCustomGrid(Session, SelectedCustomGridObject);
                // The suggested file name is the grid's name followed by the Strings.Json suffix;
                // for a grid named Rates, that is Rates with the suffix appended.
                string initialFileName = SelectedCustomGridObject.Name + Strings.Json;
                string filename;
                if (GetModel().ShowSaveFileDialog(Strings.CustomGrid, initialFileName, out filename))
                {
                    // File.WriteAllText creates the file or overwrites an existing one at the
                    // chosen path.
                    File.WriteAllText(filename, json);
                }
            }
        }

        private string PropertyOfSelectedCustomGridObject()
        {
            return GetPropertyName(() => SelectedCustomGridObject);
        }

        /// <summary>
        /// Errors are shown only when HasErrors is set, so an error result with no entries produces
        /// no dialog.
        /// </summary>
        private void ShowImportErrors(Errors errors)
        {
            if (errors.HasErrors)
            {
                GetModel().ShowErrors(errors);
            }
        }
    }
}
