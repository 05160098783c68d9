/*
 * Dialog that creates a new integer parameter through the parameter repository and commits it once
 * validation passes. The object is created in the constructor before InitializeComponent so the
 * bindings see it. OK validates it, commits the session's unit of work and closes, while errors
 * keep the dialog open. Cancel closes without committing.
 */
namespace Views
{
    using PortfolioManager.DatabaseModel.Formula;

    using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

    using System.Windows;

    /// <summary>
    /// Interaction logic for NewIntegerParameter.xaml
    /// </summary>
    [ViewName("NewIntegerParameter")]
    public sealed partial class ParameterObjectDialog : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> parameterObjectBaseObjects;

        private readonly IntegerParameterObject parameterObject;

        public ParameterObjectDialog(ViewContext2 context, IObjectRepository<ParameterObject> parameterObjectBaseObjects) : base(context, parameterObjectBaseObjects.GetUnitOfWorkProvider())
        {
            this.parameterObjectBaseObjects = parameterObjectBaseObjects;
            parameterObject = parameterObjectBaseObjects.CreateObject<IntegerParameterObject>();

            InitializeComponent();
        }

        public IntegerParameterObject ParameterObject
        {
            get
            {
                return parameterObject;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The validator receives the repository's whole object collection along with the new
            // parameter, not the parameter alone.
            var validator = new ParameterObjectValidator(parameterObjectBaseObjects.DatabaseModelObjectCollection, ParameterObject);

            if (!validator.Errors.HasErrors)
            {
                // Close is reached only if CommitChanges returns. If it throws, the dialog stays
                // open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
