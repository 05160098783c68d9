using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using System.Windows;
namespace Views
{
	[ViewName("EditDecimalParameter")]
	public sealed partial class DecimalParameterDialog : SessionWindowBase
	{
		private readonly IObjectCollection<ParameterObject, ParameterObject> _parameters;

		/// <summary>
		/// The session is built from parameters.GetTickerObjectSet(), so the view must exist before the
		/// base constructor runs.
		/// </summary>
		public DecimalParameterDialog(ViewContext2 state, IObjectCollection<ParameterObject, ParameterObject> parameters) : base(state, parameters.GetUnitOfWorkProvider())
		{
			_parameters = parameters;

			InitializeComponent();
		}

		public DecimalParameterObject ParameterObject => (DecimalParameterObject)_parameters.SelectedItem();

		private void Button_Cancel(object sender, RoutedEventArgs e) => Close();

		private void Button_Ok(object sender, RoutedEventArgs e)
		{
			// The parameter is checked against the collection's children.
			var validator = new ParameterObjectValidator(_parameters.GetChildren(), ParameterObject);

			// The session commits and the dialog closes only when validation passes; otherwise the
			// dialog stays open and the errors are shown.
			if (!validator.Errors.HasErrors)
			{
				Session.GetSessionProvider().CommitChanges();
				Close();
			}
			else
			{
				ValidationHelpers.ShowValidationErrors(this, validator.Errors);
			}
		}
	}
}
