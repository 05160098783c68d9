/*
 * Lets the user edit one instrument formula and its ordered list of output field formulas inside
 * the window's session unit of work. The constructor builds an output field list from the source's
 * selected formula, then a change log writer over that list's fields. The add, edit, remove and
 * move handlers all work through that list. The edit, remove and move handlers first check the
 * current selection, and add and edit open owned dialogs. OK validates the formula and, only when
 * there are no errors, commits and closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("EditInstrumentFormula")]
    public sealed partial class EditInstrumentFormulaWindow : SessionWindowBase
    {
        private readonly IModelObjectSource<InstrumentFormulaObject> formulaSource;
        private readonly InstrumentOutputFieldList outputFieldList;
        private readonly ChangeLogWriter<InstrumentFormulaObject> changeLogWriter;
        /// <summary>
        /// Backing field for SelectedOutputFieldFormulaObject, the item that the remove, edit and
        /// move handlers act on.
        /// </summary>
        private OutputFieldFormulaObject selectedOutputFieldFormulaObject;
        public EditInstrumentFormulaWindow(ViewContext2 context, IModelObjectSource<InstrumentFormulaObject> source) : base(context, source.GetUnitOfWorkProvider())
        {
            formulaSource = source;
            // Built from the source's unit of work provider, the same call whose result the base
            // constructor receives; the false flag is passed as given.
            outputFieldList = new InstrumentOutputFieldList(source.GetUnitOfWorkProvider(), false, source.SelectedItem());
            // This must run after outputFieldList is built because it takes that list's fields.
            changeLogWriter = InstrumentFormulaCache.CreateChangeLogWriter(Session.UserObject, source, source.SelectedItem(), outputFieldList.GetOutputFields());
            InitializeComponent();
        }

        #region Events

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Validates the formula as it stands when OK is pressed, read from the source's
            // current selection.
            var validator = new InstrumentFormulaObjectValidator(InstrumentFormulaObject, true);

            // On errors the window stays open with nothing committed, so the user can correct the
            // input and press OK again.
            if (validator.Errors.HasErrors)
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            else
            {
                // The unit of work is committed only after validation passes. Cancel closes
                // without this step.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
        }

        private void AddOutputFieldButtonClick(object sender, RoutedEventArgs e)
        {
            var outputFields = outputFieldList.GetOutputFieldObjectSet();
            // DialogHelper receives a factory, so it creates the dialog itself, with this window
            // as its owner.
            DialogHelper.ShowOwnedDialog(() => new OutputFieldFormulaWindow(PortfolioManagerState, outputFields), this);
        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            // When the selection check fails, nothing happens; removal also needs a Yes answer to
            // the confirmation.
            if (ValidationHelpers.ValidateOutputFieldFormula(this, SelectedOutputFieldFormulaObject))
                if (ValidationHelpers.ConfirmYesNo(this))
                    outputFieldList.GetOutputFields().DeleteItem(SelectedOutputFieldFormulaObject);
        }

        private void EditOutputFieldButtonClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, SelectedOutputFieldFormulaObject))
            {
                // The nested dialog gets a collection derived from the selected field, not the
                // field object itself.
                var previousField = outputFieldList.GetNestedOutputFieldCollection(SelectedOutputFieldFormulaObject);
                DialogHelper.ShowOwnedDialog(() => new EditOutputFieldFormulaWindow(PortfolioManagerState, previousField), this);
            }
        }

        private void MoveUpButtonClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, SelectedOutputFieldFormulaObject))
                outputFieldList.MoveUp(SelectedOutputFieldFormulaObject);
        }

        private void MoveDownButtonClick(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateOutputFieldFormula(this, SelectedOutputFieldFormulaObject))
                outputFieldList.MoveDown(SelectedOutputFieldFormulaObject);
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region Properties

        public OutputFieldFormulaObject SelectedOutputFieldFormulaObject
        {
            get { return selectedOutputFieldFormulaObject; }
            // SetProperty writes the backing field through ref; the name comes from an expression,
            // so it stays correct if the property is renamed.
            set { this.SetProperty(ref selectedOutputFieldFormulaObject, value, () => this.GetPropertyName(() => SelectedOutputFieldFormulaObject), new { SelectedOutputFieldFormulaObject }); }
        }

        /// <summary>
        /// Not cached: each read asks the source for its current selection.
        /// </summary>
        public InstrumentFormulaObject InstrumentFormulaObject { get { return formulaSource.SelectedItem(); } }

        /// <summary>
        /// Fetched from outputFieldList on every read, so it reflects whatever collection the list
        /// holds at that moment.
        /// </summary>
        public SortableBindingList<OutputFieldFormulaObject> OutputFieldFormulaObjects { get { return outputFieldList.GetOutputFields().DatabaseModelObjectCollection; } }

        #endregion

    }
}
