/*
 * Backs a list of CSV data templates with five commands: new, edit, delete, import from a file and
 * export to a file. New, edit and delete each work through the session's template provider and
 * then commit the session, so changes are stored as soon as each action finishes. Edit, delete and
 * export first pass the view's selection state and the selected template to
 * ValidationHelper.ValidateRecord, and delete also asks for confirmation. Import passes the file's
 * text and the user key to CsvTemplateService, shows its errors or results in popups, and then
 * calls the provider's OnRelevantChange. Export serializes the selected template and writes it to
 * a path the user picks.
 */
namespace PortfolioManager.Presenter.CsvDataTemplate
{
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Util;
    using GalaSoft.MvvmLight.CommandWpf;
    using DatabaseModel.ImportTransaction;

    public class CsvDataTemplatesPresenter : PortfolioViewModelBase<ICsvTemplateView>
    {
        /// <summary>
        /// Backing field for the selected row; set it through SelectedCsvDataTemplateObject so
        /// change notification goes out, since edit, delete and export all read that property.
        /// </summary>
        private CsvDataTemplateObject _csvDataTemplateObject;
        private readonly ICommand _newCsvDataTemplateCommand;
        private readonly ICommand _editCsvDataTemplateCommand;
        private readonly ICommand _deleteCsvDataTemplateCommand;
        private readonly ICommand _importCsvDataTemplateCommand;
        private readonly ICommand _exportCsvDataTemplateCommand;

        public CsvDataTemplatesPresenter(ICsvTemplateView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            _newCsvDataTemplateCommand = new RelayCommand(() =>
            {
                // The add dialog gets a holder from the provider rather than a ready-made template
                // object.
                IModelHolder<CsvDataTemplateObject> value = Session.GetCsvDataTemplateProvider().GetTemplateObjectSet();
                GetModel().AddDataTemplateDialog(PortfolioManagerState, value);
                // The commit runs after the modal dialog returns, so it writes whatever the
                // dialog saved or dropped.
                Session.GetSessionProvider().CommitChanges();
            });
            _editCsvDataTemplateCommand = new RelayCommand(() =>
            {
                // If validation fails, the command returns before any dialog opens, and nothing is
                // committed.
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCsvDataTemplateObject)) return;
                // The edit dialog gets a nested collection that the provider builds for the
                // selected template, not the template itself.
                IModelCollection<CsvDataTemplateObject, CsvDataTemplateObject> csvDataTemplateObjectBeforeEdit = Session.GetCsvDataTemplateProvider().GetNestedTemplateCollection(SelectedCsvDataTemplateObject);
                GetModel().EditDataTemplateDialog(PortfolioManagerState, csvDataTemplateObjectBeforeEdit);
                Session.GetSessionProvider().CommitChanges();
            });

            _deleteCsvDataTemplateCommand = new RelayCommand(() =>
            {
                // The && short-circuits, so the confirmation prompt appears only for a valid
                // selection; if either check returns false, nothing is deleted or committed.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCsvDataTemplateObject) &&
                    ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    // This call runs before DeleteItem, with the provider's template collection
                    // passed as its events source.
                    CsvDataTemplateProvider.CreateChangeLogWriter(Session.UserObject, Session.GetCsvDataTemplateProvider().GetTemplates());
                    Session.GetCsvDataTemplateProvider().GetTemplates().DeleteItem(SelectedCsvDataTemplateObject);
                    // This commit follows DeleteItem so that the removal is stored.
                    Session.GetSessionProvider().CommitChanges();
                }
            });

            _importCsvDataTemplateCommand = new RelayCommand(() =>
            {
                string filePath;
                // A false return leaves filePath unused: no file is read and OnRelevantChange is
                // not called.
                if (GetModel().ShowOpenFileDialog(StringResolver.GetString(-997539120), out filePath))
                {
                    string json = File.ReadAllText(filePath);
                    // Dispatch takes an error handler and a result handler; the error popup
                    // appears only when HasErrors is true, and the summary appears only when at
                    // least one result exists, so an empty result shows nothing.
                    CsvTemplateService.ImportCsvTemplate(PortfolioManagerState.GetUserKey(), json).Dispatch(
                        (e) =>
                        {
                            if (e.HasErrors)
                            {
                                GetModel().ShowErrorPopup(e);
                            }
                        },
                        importResults =>
                        {
                            if (importResults.Any())
                            {
                                GetModel().ShowProcessedSummaryPopup(importResults);
                            }
                        });
                    // This runs after every Dispatch call where a file was chosen, whether or not
                    // the import reported errors.
                    Session.GetCsvDataTemplateProvider().OnRelevantChange();
                }
            });

            _exportCsvDataTemplateCommand = new RelayCommand(() =>
            {
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCsvDataTemplateObject))
                {
                    // The JSON is built before the save dialog opens, so serialization happens
                    // even if the user then cancels.
                    string json = CsvTemplateService.SerializeTemplate(Session, SelectedCsvDataTemplateObject);

                    // The suggested file name is the template's Name followed by a string from
                    // StringResolver.
                    string fileName = SelectedCsvDataTemplateObject.Name + StringResolver.GetString(-997539160);
                    string filePath;
                    if (GetModel().ShowSaveFileDialog(StringResolver.GetString(-997539191), fileName, out filePath))
                    {
                        // File.WriteAllText replaces any existing file at the chosen path.
                        File.WriteAllText(filePath, json);
                    }
                }
            });
        }

        /// <summary>
        /// Each get reads the collection from the provider again; the presenter keeps no copy of
        /// the list.
        /// </summary>
        public SortableBindingList<CsvDataTemplateObject> CsvDataTemplateObjects => Session.GetCsvDataTemplateProvider().GetTemplates().DatabaseModelObjectCollection;

        public CsvDataTemplateObject SelectedCsvDataTemplateObject
        {
            get { return _csvDataTemplateObject; }
            set
            {
                SetProperty(ref _csvDataTemplateObject, value, 
                    () => this.GetPropertyName(() => SelectedCsvDataTemplateObject),
                    new { SelectedCsvDataTemplateObject });
            }
        }

        public ICommand NewCsvDataTemplateCommand => _newCsvDataTemplateCommand;
        public ICommand EditCsvDataTemplateCommand => _editCsvDataTemplateCommand;
        public ICommand DeleteCsvDataTemplateCommand => _deleteCsvDataTemplateCommand;
        public ICommand ImportCsvDataTemplateCommand => _importCsvDataTemplateCommand;
        public ICommand ExportCsvDataTemplateCommand => _exportCsvDataTemplateCommand;
    }
}
