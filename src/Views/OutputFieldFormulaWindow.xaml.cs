/*
 * A session window for creating one new output field formula. The constructor creates the object
 * in the repository, so the form edits it directly. The list of available formulas is not queried
 * until FormulaObjects is first read. Save validates the object, then either commits the session's
 * unit of work and closes, or shows the errors and leaves the window open.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel;
using PortfolioManager.Formula.Parameter;

namespace Views
{
    [ViewName("NewOutputFieldFormula")]
    public sealed partial class OutputFieldFormulaWindow : SessionWindowBase
    {
        private readonly IObjectRepository<OutputFieldFormulaObject> _outputFieldFormulaCollection;
        private readonly OutputFieldFormulaObject _newOutputFieldFormulaObject;

        private readonly DeferredValue<NotifyingReadOnlyCollection<FormulaObject>> _formulaObjects;

        public OutputFieldFormulaWindow(ViewContext2 viewContext, IObjectRepository<OutputFieldFormulaObject> outputFieldFormulaCollection)
            : base(viewContext, outputFieldFormulaCollection.GetUnitOfWorkProvider())
        {
            // Init associated domain entity
            _outputFieldFormulaCollection = outputFieldFormulaCollection;
            // Created before InitializeComponent, so the XAML bindings attach to this instance
            // from the start.
            _newOutputFieldFormulaObject = outputFieldFormulaCollection.CreateObject<OutputFieldFormulaObject>();
            // DeferredValue postpones LoadFormulaObjects until FormulaObjects is first read, and
            // it runs against the Session set up by the base constructor.
            _formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<FormulaObject>>(LoadFormulaObjects);

            InitializeComponent();
        }

        public NotifyingReadOnlyCollection<FormulaObject> FormulaObjects => _formulaObjects.Value;

        public OutputFieldFormulaObject OutputFieldFormulaObject => _newOutputFieldFormulaObject;

        private void CloseOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveOnClick(object sender, RoutedEventArgs e)
        {
            // A new validator is built on every click, so each save checks the current field
            // values.
            var validator = new OutputFieldFormulaObjectValidator(OutputFieldFormulaObject);

            if (!validator.Errors.HasErrors)
            {
                // Save
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            }
            else
            {
                // The window stays open and nothing is committed, so the user can correct the
                // fields and save again.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private NotifyingReadOnlyCollection<FormulaObject> LoadFormulaObjects()
        {
            // Only formulas for the catalog's primary entry are offered.
            BaseDomainEntry baseDomainEntry = DomainCatalog.GetInstance().GetPrimaryEntry();

            return Session.GetFormulaRepository().GetFormulasForParameter(baseDomainEntry);
        }
    }
}
