using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    /// <summary>
    /// Edits the selected string or trade group unions parameter of a formula; OK commits the
    /// collection's session when the parameter passes validation against its siblings, Cancel
    /// closes without committing.
    /// </summary>
    [ViewName("EditStringParameter")]
    public sealed partial class ParameterEditorWindow : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> parameters;

        public ParameterEditorWindow(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameters) : base(context, parameters.GetUnitOfWorkProvider())
        {
            this.parameters = parameters;
            InitializeComponent();
        }

        public ParameterObject ParameterObject => parameters.SelectedItem();

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(parameters.GetChildren(), ParameterObject);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
