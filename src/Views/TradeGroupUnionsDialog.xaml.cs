using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    /// <summary>
    /// Edits the selected trade group unions parameter of a formula; OK commits the collection's
    /// session when the parameter passes validation against its siblings, Cancel closes without
    /// committing.
    /// </summary>
    [ViewName("EditTradeGroupUnionsParameter")]
    public sealed partial class TradeGroupUnionsDialog : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> parameters;

        public TradeGroupUnionsDialog(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameters) : base(context, parameters.GetUnitOfWorkProvider())
        {
            this.parameters = parameters;
            InitializeComponent();
        }

        public TradeGroupUnionsParameterObject ParameterObject => (TradeGroupUnionsParameterObject)parameters.SelectedItem();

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
