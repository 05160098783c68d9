using GalaSoft.MvvmLight.CommandWpf;

using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.Validation.Validator.DatabaseModel.ImportTransaction;

/// <summary>
/// A view model used to save data template objects.
/// </summary>
/// <typeparam name="T0">The view.</typeparam>
public abstract class CsvDataTemplateEditor2<T0> : PortfolioViewModelBase<T0>
    where T0 : ICsvColumnView
{
    /// <summary>
    /// Backing command <see cref="SaveCommand" />.
    /// </summary>
    private readonly System.Windows.Input.ICommand _saveTemplateCommand;

    /// <summary>
    /// Backing command <see cref="CancelCommand" />.
    /// </summary>
    private readonly System.Windows.Input.ICommand _cancelCommand;

    /// <summary>
    /// Backing command <see cref="NewCsvDataColumnCommand" />.
    /// </summary>
    private readonly System.Windows.Input.ICommand _newCsvDataColumnCommand;

    /// <summary>
    /// Backing command <see cref="EditCsvDataColumnCommand" />.
    /// </summary>
    private readonly System.Windows.Input.ICommand _editCsvDataColumnCommand;

    /// <summary>
    /// Backing command <see cref="DeleteCsvDataColumnCommand" />.
    /// </summary>
    private readonly System.Windows.Input.ICommand _deleteCsvDataColumnCommand;

    /// <summary>
    /// Backing field for <see cref="GetColumnCollection"/>.
    /// </summary>
    private readonly CsvDataColumnCollection _csvDataColumnCollection;

    /// <summary>
    /// Backing field for <see cref="SelectedCsvDataColumnObject"/>.
    /// </summary>
    private CsvDataColumnObject _selectedCsvDataColumnObject;

    /// <summary>
    /// Backing field for <see cref="CsvDataTemplateObject"/>.
    /// </summary>
    private readonly CsvDataTemplateObject _csvDataTemplateObject;

    /// <summary>
    /// Gets the title of the window.
    /// </summary>
    public abstract string Title { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CsvDataTemplateEditor2{T0}" /> class.
    /// </summary>
    /// <param name="parent">The view.</param>
    /// <param name="context">The <see cref="ViewContext2" />.</param>
    /// <param name="unitOfWorkProvider">The <see cref="IUnitOfWorkProvider" />.</param>
    /// <param name="csvDataTemplateObject">The <see cref="CsvDataTemplateObject" /> to edit.</param>
    protected CsvDataTemplateEditor2(T0 parent, ViewContext2 context, IUnitOfWorkProvider unitOfWorkProvider, CsvDataTemplateObject csvDataTemplateObject)
        : base(parent, context, unitOfWorkProvider, false)
    {
        this._csvDataTemplateObject = csvDataTemplateObject;
        // Columns are loaded for the edited template only, through the current session's provider;
        // the false flag is passed on unchanged.
        this._csvDataColumnCollection = new CsvDataColumnCollection(this.Session.GetSessionProvider(), false, this.CsvDataTemplateObject);

        // Save closes the window only after validation succeeds; on errors the window stays open.
        this._saveTemplateCommand = new RelayCommand(this.ExecuteSave);
        this._cancelCommand = new RelayCommand(() =>
            {
                // Cancel closes the window without reloading the provider or validating anything.
                this.GetModel().Close();
            });
        this._newCsvDataColumnCommand = new RelayCommand(this.ExecuteNewCsvDataColumn);
        this._editCsvDataColumnCommand = new RelayCommand(this.ExecuteEditCsvDataColumn);
        this._deleteCsvDataColumnCommand = new RelayCommand(() =>
            {
                // Nothing happens unless a column is selected and passes the record check, and the
                // user has to confirm the action before anything changes.
                if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCsvDataColumnObject))
                {
                    if (ValidationHelper.ConfirmAction(this.GetModel().GetSelectionState()))
                    {
                        // The selected column is handed to the collection's DeleteItem method from
                        // the delete command; the column list itself is what receives the change.
                        this.GetColumnCollection().GetColumns().DeleteItem(this.SelectedCsvDataColumnObject);
                    }
                }
            });
    }

    /// <summary>
    /// Gets a <see cref="System.Windows.Input.ICommand" /> to save the properties this window edits.
    /// </summary>
    public System.Windows.Input.ICommand SaveCommand
    {
        get
        {
            return this._saveTemplateCommand;
        }
    }

    /// <summary>
    /// Gets a <see cref="System.Windows.Input.ICommand" /> to cancel the edit operation.
    /// </summary>
    public System.Windows.Input.ICommand CancelCommand
    {
        get
        {
            return this._cancelCommand;
        }
    }

    /// <summary>
    /// Gets a command that shows the source columns for a new <see cref="CsvDataColumnObject" />.
    /// </summary>
    public System.Windows.Input.ICommand NewCsvDataColumnCommand
    {
        get
        {
            return this._newCsvDataColumnCommand;
        }
    }

    /// <summary>
    /// Gets a command that shows the mapping of the selected <see cref="CsvDataColumnObject" />.
    /// </summary>
    public System.Windows.Input.ICommand EditCsvDataColumnCommand
    {
        get
        {
            return this._editCsvDataColumnCommand;
        }
    }

    /// <summary>
    /// Gets a command to delete the selected <see cref="CsvDataColumnObject" />.
    /// </summary>
    public System.Windows.Input.ICommand DeleteCsvDataColumnCommand
    {
        get
        {
            return this._deleteCsvDataColumnCommand;
        }
    }

    /// <summary>
    /// Gets the <see cref="CsvDataColumnCollection" />.
    /// </summary>
    /// <returns>The column collection of the template.</returns>
    protected CsvDataColumnCollection GetColumnCollection()
    {
        return this._csvDataColumnCollection;
    }

    /// <summary>
    /// Gets the collection of <see cref="CsvDataColumnObject" />.
    /// </summary>
    public SortableBindingList<CsvDataColumnObject> CsvDataColumnObjects
    {
        get
        {
            // The binding list is taken from the column collection on every read, so the view
            // always sees the collection's current list.
            return this.GetColumnCollection().GetColumns().DatabaseModelObjectCollection;
        }
    }

    /// <summary>
    /// Gets or sets the selected <see cref="CsvDataColumnObject" />.
    /// </summary>
    public CsvDataColumnObject SelectedCsvDataColumnObject
    {
        get
        {
            return this._selectedCsvDataColumnObject;
        }

        set
        {
            // The anonymous object passed with the change notification holds the value read before
            // the field is assigned.
            this.SetProperty(ref this._selectedCsvDataColumnObject, value, () => this.GetPropertyName(() => this.SelectedCsvDataColumnObject), new { this.SelectedCsvDataColumnObject });
        }
    }

    /// <summary>
    /// Gets the edited model object.
    /// </summary>
    public CsvDataTemplateObject CsvDataTemplateObject
    {
        get
        {
            return this._csvDataTemplateObject;
        }
    }

    /// <summary>
    /// Execute save operation.
    /// </summary>
    private void ExecuteSave()
    {
        // The validator is created for the edited template with its flag set to true; only when it
        // reports no errors does the save path continue.
        var validator = new CsvDataTemplateObjectValidator(this.CsvDataTemplateObject, true);
        if (!validator.Errors.HasErrors)
        {
            // The provider commits before the window closes, so the window is only closed
            // after the commit has happened.
            this.Session.GetSessionProvider().CommitChanges();
            this.GetModel().Close();
        }
        else
        {
            // Errors are shown through the selection state and the window stays open, so the user
            // can correct the fields.
            ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), validator.Errors);
        }
    }

    /// <summary>
    /// Opens the new-column window over the template's columns.
    /// </summary>
    private void ExecuteNewCsvDataColumn()
    {
        // The columns view comes from this template's column collection, so the new-column
        // dialog works on the same columns.
        var columnsView = this.GetColumnCollection().GetColumnObjectSet();
        this.GetModel().ShowNewCsvDataColumnWindow(this.PortfolioManagerState, columnsView);
    }

    /// <summary>
    /// Opens the edit window of the selected column.
    /// </summary>
    private void ExecuteEditCsvDataColumn()
    {
        // Editing requires a column to be selected and to pass the record check; otherwise no
        // edit dialog opens.
        if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCsvDataColumnObject))
        {
            // The references are loaded only for the selected column, on demand, each time the
            // edit command runs.
            var columnReferences = this.GetColumnCollection().GetNestedColumnCollection(this.SelectedCsvDataColumnObject);
            this.GetModel().ShowEditCsvDataColumnWindow(this.PortfolioManagerState, columnReferences);
        }
    }
}
