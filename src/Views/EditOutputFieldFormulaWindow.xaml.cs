/*
 * Lets the user edit an output-field formula object in a session window, offers the formulas that
 * apply to the primary domain entry, and closes either on cancel or after the object passes
 * validation and the session's changes are committed.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Windows;

namespace Views
{
    [ViewName("EditOutputFieldFormula")]
    public sealed partial class EditOutputFieldFormulaWindow : SessionWindowBase
    {
        private readonly IModelObjectSource<OutputFieldFormulaObject> outputFieldFormulaObject;

        private readonly DeferredValue<NotifyingReadOnlyCollection<FormulaObject>> formulaObjects;

        public NotifyingReadOnlyCollection<FormulaObject> FormulaObjects {
            get { return formulaObjects.Value; }
        }

        /// <summary>
        /// Each read asks the source for its currently selected item.
        /// </summary>
        public OutputFieldFormulaObject OutputFieldFormulaObject { get { return outputFieldFormulaObject.SelectedItem(); } }

        public EditOutputFieldFormulaWindow(ViewContext2 parent, IModelObjectSource<OutputFieldFormulaObject> outputFieldFormulaObject) : base(parent, outputFieldFormulaObject.GetUnitOfWorkProvider())
        {
            this.outputFieldFormulaObject = outputFieldFormulaObject;
            // Deferred so the formula repository is queried only when FormulaObjects is first
            // read, not while the window is being constructed.
            this.formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<FormulaObject>>(
                () => {
                    BaseDomainEntry baseDomainEntry = DomainCatalog.GetInstance().GetPrimaryEntry();
                    return Session.GetFormulaRepository().GetFormulasForParameter(baseDomainEntry);
                });
            InitializeComponent();
        }

        private void cancelCommand(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void confirmCommand(object sender, RoutedEventArgs e)
        {
            var validator = new OutputFieldFormulaObjectValidator(OutputFieldFormulaObject);
            // On errors nothing is committed, and the window stays open so the user can correct
            // them.
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
