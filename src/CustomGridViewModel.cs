using System.Windows.Input;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
using GalaSoft.MvvmLight.CommandWpf;

/// <summary>
/// View model for managing custom grids edit view.
/// </summary>
public abstract class CustomGridViewModel<TView> : PortfolioViewModelBase<TView> where TView : IGridColumnView
{
    #region Backing Fields

    /// <summary>
    /// Backing field for the <see cref="SaveCommand"/>.
    /// </summary>
    private readonly ICommand saveCommand;

    /// <summary>
    /// Backing field for the <see cref="CancelCommand"/>.
    /// </summary>
    private readonly ICommand cancelCommand;

    /// <summary>
    /// Backing field for the <see cref="NewCustomGridColumnCommand"/>.
    /// </summary>
    private readonly ICommand newCustomGridColumnCommand;

    /// <summary>
    /// Backing field for the <see cref="EditCustomGridColumnCommand"/>.
    /// </summary>
    private readonly ICommand editCustomGridColumnCommand;

    /// <summary>
    /// Backing field for the <see cref="DeleteCustomGridColumnCommand"/>.
    /// </summary>
    private readonly ICommand deleteCustomGridColumnCommand;

    /// <summary>
    /// Backing field for the <see cref="MoveCustomGridColumnUpCommand"/>.
    /// </summary>
    private readonly ICommand moveCustomGridColumnUpCommand;

    /// <summary>
    /// Backing field for the <see cref="MoveCustomGridColumnDownCommand"/>.
    /// </summary>
    private readonly ICommand moveCustomGridColumnDownCommand;

    /// <summary>
    /// Backing field for the <see cref="GetColumnManager"/>
    /// </summary>
    private readonly CustomGridColumnsModel customGridColumnsModel;

    /// <summary>
    /// Backing field for the <see cref="SelectedCustomGridColumnObject"/>.
    /// </summary>
    private CustomGridColumnObject selectedCustomGridColumnObject;

    /// <summary>
    /// Backing field for the <see cref="CustomGridObject"/> property of this view model.
    /// </summary>
    private readonly CustomGridObject customGridObject;

    #endregion

    #region Abstract Properties

    /// <summary>
    /// Title for this edit view.
    /// </summary>
    public abstract string Title { get; }

    #endregion

    #region Construction

    /// <summary>
    /// Protected constructor to make sure, that some constraints are met.
    /// </summary>
    /// <param name="view">Edit view itself</param>
    /// <param name="viewContext">Context of the view</param>
    /// <param name="unitOfWorkProvider">Unit of work provider</param>
    /// <param name="customGridObject">Custom grid being edited</param>
    protected CustomGridViewModel(TView view, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, CustomGridObject customGridObject)
        : base(view, viewContext, unitOfWorkProvider, false)
    {
        // The grid reference is stored before the commands and the columns model are built,
        // because both read it through the CustomGridObject property.
        this.customGridObject = customGridObject;

        //--> buildup section

                // delegate commands

                // save command
                this.saveCommand = new RelayCommand(() =>
                                                    {
                                                        // The validator is built fresh on every save, so its
                                                        // errors always describe the grid as it stands at
                                                        // that moment and never carry over from an earlier
                                                        // attempt.
                                                        CustomGridObjectValidator validationManager = new CustomGridObjectValidator(this.CustomGridObject, true);

                                                        if (!validationManager.Errors.HasErrors)
                                                        {
                                                            // The session is committed only when the grid has
                                                            // no validation errors; a grid with errors causes no
                                                            // commit and leaves the session as it is.
                                                            this.Session.GetSessionProvider().CommitChanges();
                                                            // The tab closes only after the commit has run, so
                                                            // no error path leaves the editor closed; a grid
                                                            // that fails validation keeps the tab open with the
                                                            // user's input in place.
                                                            this.GetModel().Close();
                                                            return;
                                                        }

                                                        // This point is reached only when the validator
                                                        // reported errors, so the user sees them and the
                                                        // editor stays open for corrections.
                                                        ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), validationManager.Errors);
                                                    });

                // cancel command
                this.cancelCommand = new RelayCommand(() => this.GetModel().Close());

                //--> new custom column command

                this.newCustomGridColumnCommand = new RelayCommand(() =>
                                                                   {
                                                                       // Each run asks the columns model for a fresh column
                                                                       // list and hands it to the model together with the
                                                                       // current portfolio manager state.
                                                                       IModelHolder<CustomGridColumnObject> customGridColumnObject = this.GetColumnManager().GetColumnObjectSet();
                                                                       this.GetModel().ShowNewCustomGridColumnWindow(this.PortfolioManagerState, customGridColumnObject);
                                                                   });

                // edit custom column command
                this.editCustomGridColumnCommand = new RelayCommand(() =>
                                                                    {
                                                                        // The column map is only set up when the selection
                                                                        // check passes, so with no column selected nothing
                                                                        // is looked up and no editor is opened.
                                                                        if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCustomGridColumnObject))
                                                                        {
                                                                            IModelCollection<CustomGridColumnObject, CustomGridColumnObject> editObject = this.GetColumnManager().GetNestedColumnCollection(this.SelectedCustomGridColumnObject);
                                                                            this.GetModel().ShowEditCustomGridColumnWindow(this.PortfolioManagerState, editObject);
                                                                        }
                                                                    });

                // delete custom column command
                this.deleteCustomGridColumnCommand = new RelayCommand(() =>
                                                                      {
                                                                          // With no selected column, neither the confirmation
                                                                          // nor any change to the column list happens.
                                                                          if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCustomGridColumnObject)) 
                                                                          {
                                                                            // The list changes only after the user confirms;
                                                                            // declining the confirmation leaves the columns
                                                                            // untouched.
                                                                            if (ValidationHelper.ConfirmAction(this.GetModel().GetSelectionState()))
                                                                            {
                                                                                this.GetColumnManager().GetColumns().DeleteItem(this.SelectedCustomGridColumnObject);
                                                                            }
                                                                          }

                                                                      });

                // move custom column up command
                this.moveCustomGridColumnUpCommand = new RelayCommand(() =>
                                                                      {
                                                                          // Reordering needs a selected column; when the
                                                                          // selection check fails, the command does nothing.
                                                                          if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCustomGridColumnObject)) 
                                                                          {
                                                                              this.GetColumnManager().MoveUp(this.SelectedCustomGridColumnObject);
                                                                          }
                                                                      });

                // move custom column down command
                this.moveCustomGridColumnDownCommand = new RelayCommand(() =>
                                                                        {
                                                                            // Like moving up, this returns without any change
                                                                            // when no column passes the selection check.
                                                                            if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedCustomGridColumnObject)) 
                                                                            {
                                                                               this.GetColumnManager().MoveDown(this.SelectedCustomGridColumnObject);
                                                                           }
                                                                        });

        //--> ctor section

        // create new custom grid columns model
        this.customGridColumnsModel = new CustomGridColumnsModel(this.Session.GetSessionProvider(), false, this.CustomGridObject);
    }

    #endregion

    #region Default Commands

    /// <summary>
    /// Command for saving custom grid
    /// </summary>
    public ICommand SaveCommand => this.saveCommand;

    /// <summary>
    /// Used for canceling the edit process.
    /// </summary>
    public ICommand CancelCommand => this.cancelCommand;

    #endregion

    #region commands

    /// <summary>
    /// Used for creating new custom grid column.
    /// </summary>
    public ICommand NewCustomGridColumnCommand => this.newCustomGridColumnCommand;

    /// <summary>
    /// Used for editing custom grid column.
    /// </summary>
    public ICommand EditCustomGridColumnCommand => this.editCustomGridColumnCommand;

    /// <summary>
    /// Used for deleting custom grid column.
    /// </summary>
    public ICommand DeleteCustomGridColumnCommand => this.deleteCustomGridColumnCommand;

    /// <summary>
    /// Moves a custom grid column up.
    /// </summary>
    public ICommand MoveCustomGridColumnUpCommand => this.moveCustomGridColumnUpCommand;

    /// <summary>
    /// Moves a custom grid column down.
    /// </summary>
    public ICommand MoveCustomGridColumnDownCommand => this.moveCustomGridColumnDownCommand;
    
    #endregion

    #region Accessors

    /// <summary>
    /// Gets the custom grid columns model instance.
    /// </summary>
    protected CustomGridColumnsModel GetColumnManager()
    {
        // The columns model is created once in the constructor and is never replaced, so every
        // command and the CustomGridColumnObjects list share one instance.
        return this.customGridColumnsModel;
    }

    /// <summary>
    /// Custom Grid Columns
    /// </summary>
    public SortableBindingList<CustomGridColumnObject> CustomGridColumnObjects => this.GetColumnManager().GetColumns().DatabaseModelObjectCollection;

    /// <summary>
    /// Gets the <see cref="SelectedCustomGridColumnObject"/> property of this view model.
    /// </summary>
    public CustomGridColumnObject SelectedCustomGridColumnObject
    {
        // The selection may be null when the user has picked no column; the commands catch that
        // through the selection check before touching the list.
        get
        {
            return this.selectedCustomGridColumnObject;
        }
        set
        {
            // Assigning the same column again goes through SetProperty, which keeps the change
            // notification for the selection in one place for the edit, delete and move commands.
            this.SetProperty(ref this.selectedCustomGridColumnObject, value, () => this.GetPropertyName(() => this.SelectedCustomGridColumnObject), new { this.SelectedCustomGridColumnObject });
        }
    }

    /// <summary>
    /// Gets the <see cref="CustomGridObject"/> property of this view model.
    /// </summary>
    public CustomGridObject CustomGridObject => this.customGridObject;

    #endregion
}
