/*
 * Edits the parameter currently selected in an owning collection and saves it through the
 * session's unit of work. The constructor hands the collection's unit-of-work provider to the
 * window base. Save checks the selected parameter against the collection's children and commits
 * only when no errors are found. Cancel closes without committing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views {
    [ViewName("EditAccountParameter")]
    public sealed partial class EditAccountParameterWindow : SessionWindowBase {
        /// <summary>
        /// The selected item is read from the collection again on each access. The cast throws if
        /// the selected item is not an AccountParameterObject.
        /// </summary>
        public AccountParameterObject ParameterObject { get { return (AccountParameterObject)_owningObjectCollection.SelectedItem(); } }

        private readonly IObjectCollection<ParameterObject, ParameterObject> _owningObjectCollection;

        public EditAccountParameterWindow(ViewContext2 viewContext, IObjectCollection<ParameterObject, ParameterObject> owningObjectCollection)
            : base(viewContext, owningObjectCollection.GetUnitOfWorkProvider()) {
            _owningObjectCollection = owningObjectCollection;
            InitializeComponent();
        }

        private void Cancel(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }

        private void Save(object sender, System.Windows.RoutedEventArgs e) {
            var validator = new ParameterObjectValidator(_owningObjectCollection.GetChildren(), ParameterObject);
            if (!validator.Errors.HasErrors) {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
