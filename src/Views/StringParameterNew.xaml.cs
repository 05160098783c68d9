/*
 * Dialog that creates a new string parameter object through the repository and, on OK, validates
 * it against the repository's object collection; it commits the session's unit of work and closes
 * only when validation finds no errors.
 */
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    [ViewNameAttribute("NewStringParameter")]
    public sealed partial class StringParameterDialog : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> repository = null;
        private readonly StringParameterObject parameterObject = null;

        public StringParameterDialog(ViewContext2 context, IObjectRepository<ParameterObject> repository) : base(context, repository.GetUnitOfWorkProvider())
        {
            this.repository = repository;
            // Created before InitializeComponent, so the object already exists when the markup is
            // loaded.
            this.parameterObject = repository.CreateObject<StringParameterObject>();
            InitializeComponent();
        }

        public StringParameterObject ParameterObject
        {
            get
            {
                return parameterObject;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling CommitChanges.
            Close();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {

            ParameterObjectValidator validator = new ParameterObjectValidator(repository.DatabaseModelObjectCollection, ParameterObject);

            if (!validator.Errors.HasErrors)
            {
                // Commits the pending changes before the window closes.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }

            // On errors the dialog stays open, so the user can correct the values and press OK
            // again.
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
