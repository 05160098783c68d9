/*
 * Dialog for editing a collection's selected parameter as a double parameter. It shares the
 * collection's unit-of-work provider with its session, validates the selection against the
 * collection's children on save, and commits only when no errors are reported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;


namespace Views
{
    [ViewName("EditDoubleParameter")]
    public sealed partial class EditDoubleParameterWindow : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> _parameters;

        public EditDoubleParameterWindow(ViewContext2 viewContext, IObjectCollection<ParameterObject, ParameterObject> parameters)
            : base(viewContext, parameters.GetUnitOfWorkProvider())
        {
            _parameters = parameters;
            InitializeComponent();
        }

        public DoubleParameterObject ParameterObject
        {
            get
            {
                // The cast expects the selected item to be a DoubleParameterObject; any other kind
                // throws InvalidCastException.
                return (DoubleParameterObject)_parameters.SelectedItem();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(_parameters.GetChildren(), ParameterObject);
            if (!validator.Errors.HasErrors)
            {
                // Commit and close happen only after clean validation; on errors the window stays
                // open so they can be corrected.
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
