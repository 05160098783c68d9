/*
 * Window for entering a new decimal parameter: the constructor creates a DecimalParameterObject
 * through the repository and exposes it as ParameterObject. OK validates it against the
 * repository's existing collection, shows any errors and stays open, otherwise commits the
 * session's unit of work and closes; Cancel closes without committing.
 */
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using System.Collections.Generic;
using System.Windows;

namespace Views
{
    [ViewName("NewDecimalParameter")]
    public sealed partial class DecimalParameterWindow : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> parameterObjectRepository;
        private readonly DecimalParameterObject parameterObjectDependency;

        public DecimalParameterWindow(
            ViewContext2 viewContext,
            IObjectRepository<ParameterObject> collection) 
            : base(viewContext, collection.GetUnitOfWorkProvider())
        {
            parameterObjectRepository = collection;
            // The field is set only here, so each window edits exactly one newly created
            // parameter.
            parameterObjectDependency = collection.CreateObject<DecimalParameterObject>();

            InitializeComponent();
        }

        public DecimalParameterObject ParameterObject => parameterObjectDependency;

        private void ButtonCancel_Click(
            object sender,
            RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonOK_Click(
            object sender,
            RoutedEventArgs e)
        {
            var parameterObjectValidator = new ParameterObjectValidator(
                parameterObjectRepository.DatabaseModelObjectCollection,
                ParameterObject);

            if (parameterObjectValidator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(
                    this, parameterObjectValidator.Errors);

                // Returning here keeps the window open and commits nothing, so the user can
                // correct the input.
                return;
            }

            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            this.Close();
        }
    }
}
