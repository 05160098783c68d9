/*
 * A window for creating a new instrument formula and editing its output fields before saving. The
 * constructor creates an empty formula from the repository and wraps it in an output field list
 * and a change log writer, all before InitializeComponent runs. The add, edit, remove and reorder
 * buttons work on the list, and all but add act on the selected output field. OK validates the
 * formula and commits the session's unit of work. Cancel closes without committing. Two small
 * context classes hold what each dialog factory needs, so DialogHelper can build the dialog later
 * through a delegate.
 */
namespace Views {
using System;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

    [ViewName("NewInstrumentFormula")]
    public sealed partial class FormulaEditorWindow : SessionWindowBase
    {
        /// <summary>
        /// Created once in the constructor and passed to both outputFieldList and changeLog, so all
        /// three share the same formula instance.
        /// </summary>
        private readonly InstrumentFormulaObject instrumentFormula;
        private readonly IObjectRepository<InstrumentFormulaObject> repository;
        private readonly InstrumentOutputFieldList outputFieldList;
        private readonly ChangeLogWriter<InstrumentFormulaObject> changeLog;

        /// <summary>
        /// Backing field for the selection; it is written through SetProperty so that change
        /// notification is raised.
        /// </summary>
        private OutputFieldFormulaObject selectedOutputFieldFormulaObject;

        public FormulaEditorWindow(ViewContext2 context, IObjectRepository<InstrumentFormulaObject> repository)
            : base(context, repository.GetUnitOfWorkProvider())
        {
            this.repository = repository;
            // The formula must exist before the next two lines, because both take it as an
            // argument.
            this.instrumentFormula = repository.CreateObject<InstrumentFormulaObject>(System.Array.Empty<object>());
            this.outputFieldList = new InstrumentOutputFieldList(repository.GetUnitOfWorkProvider(), false, instrumentFormula);
            // Receives the current session user and the same output field collection that the grid
            // shows.
            changeLog = InstrumentFormulaCache.CreateChangeLogWriter(Session.UserObject, repository, this.instrumentFormula, this.outputFieldList.GetOutputFields());

            this.InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs on the formula exposed by InstrumentFormulaObject, which is the
            // instance created in the constructor.
            InstrumentFormulaObjectValidator validator = new InstrumentFormulaObjectValidator(this.InstrumentFormulaObject, true);
            if(!validator.Errors.HasErrors)
            {
              // Commits only when validation finds no errors; otherwise the errors are shown and
              // the window stays open with nothing committed.
              Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
              this.Close();
            }
            else
            {
              ValidationHelpers.ShowValidationErrors(this, validator.Errors);
              return;
            }
        }

        private void AddOutputFieldButton_Click(object sender, RoutedEventArgs e)
        {
            // The context captures this window and the field set, so CreateFieldWindow can build
            // the dialog when DialogHelper calls it.
            FieldWindowContext context = new FieldWindowContext();
            context.owner = this;

            context.fieldSelection = outputFieldList.GetOutputFieldObjectSet();
            DialogHelper.ShowOwnedDialog(new Func<Window>(context.CreateFieldWindow), this);
        }

        private void RemoveOutputFieldButton_Click(object sender, RoutedEventArgs e)
        {
            // Each selection-based handler first passes the current selection to
            // ValidateOutputFieldFormula and does nothing when it returns false.
            if (ValidationHelpers.ValidateOutputFieldFormula(this, this.SelectedOutputFieldFormulaObject))
            {
              if (ValidationHelpers.ConfirmYesNo(this))
              {
                // Deletes only after a yes answer, from the same collection that
                // OutputFieldFormulaObjects exposes.
                this.outputFieldList.GetOutputFields().DeleteItem(this.SelectedOutputFieldFormulaObject);
              }
            }
        }

        private void EditOutputFieldButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, this.SelectedOutputFieldFormulaObject))
            {
              MappingWindowContext context = new MappingWindowContext();
              context.owner = this;
              // The mapping dialog edits the nested collection that belongs to the selected field.
              context.mapping = this.outputFieldList.GetNestedOutputFieldCollection(this.SelectedOutputFieldFormulaObject);
              DialogHelper.ShowOwnedDialog(new Func<Window>(context.CreateMappingWindow), this);
            }
        }

        private void MoveUpButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, this.SelectedOutputFieldFormulaObject))
            {
              this.outputFieldList.MoveUp(this.SelectedOutputFieldFormulaObject);
            }
        }

        private void MoveDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, this.SelectedOutputFieldFormulaObject))
            {
              this.outputFieldList.MoveDown(this.SelectedOutputFieldFormulaObject);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling CommitChanges.
            this.Close();
        }

        public OutputFieldFormulaObject SelectedOutputFieldFormulaObject
        {
        get
        {
          return this.selectedOutputFieldFormulaObject;
        }
        set
        {
          // The ValueHolder is built while the getter still returns the old selection, so it holds
          // the previous value.
          this.SetProperty(ref this.selectedOutputFieldFormulaObject, value, new Func<string>(this.GetSelectedOutputFieldPropertyName), new ValueHolder<OutputFieldFormulaObject>(this.SelectedOutputFieldFormulaObject));
        }
        }

        public InstrumentFormulaObject InstrumentFormulaObject
    {
        get
        {
        return this.instrumentFormula;
        }
    }
    public SortableBindingList<OutputFieldFormulaObject> OutputFieldFormulaObjects
    {
        get
        {
        // Grid binding source: the model-object list behind the output field collection.
        return this.outputFieldList.GetOutputFields().DatabaseModelObjectCollection;
        }
    }

        private string GetSelectedOutputFieldPropertyName()
        {
          // The name comes from the lambda, so it follows a rename of the property.
          return this.GetPropertyName(() => this.SelectedOutputFieldFormulaObject);
        }

        /// <summary>
        /// Holds the owner and the field set for the add-field dialog factory.
        /// </summary>
        private sealed class FieldWindowContext
        {
        public IModelHolder<OutputFieldFormulaObject> fieldSelection;

        public FormulaEditorWindow owner;

        internal Window CreateFieldWindow()
        {
          return new OutputFieldFormulaWindow(this.owner.PortfolioManagerState, this.fieldSelection);
        }}
    /// <summary>
    /// Holds the owner and the nested collection for the edit-mapping dialog factory.
    /// </summary>
    private sealed class MappingWindowContext
    {
       public IModelCollection<OutputFieldFormulaObject, OutputFieldFormulaObject> mapping;

       public FormulaEditorWindow owner;

       internal Window CreateMappingWindow()
       {
          return new EditOutputFieldFormulaWindow(this.owner.PortfolioManagerState, this.mapping);
       }}

    }
}
