/*
 * Dialog for creating a boolean parameter. The constructor creates an empty BoolParameterObject in
 * the given repository, and the XAML edits it through ParameterObject. OK validates that object
 * against the repository's existing objects and commits the session's unit of work only when there
 * are no errors. Otherwise it shows the errors and leaves the dialog open, and Cancel closes it
 * without committing.
 */
using System;
using System.Windows;

namespace Views
{
	[ViewName("NewBoolParameter")]
	public sealed partial class BoolParameterWindow2
	{
		private readonly IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> parameterRepository;
		private readonly PortfolioManager.DatabaseModel.Formula.BoolParameterObject parameterObject;

		public BoolParameterWindow2(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> repository) : base(context, repository.GetUnitOfWorkProvider())
		{
			parameterRepository = repository;
			// The object is created before InitializeComponent, so bindings to ParameterObject
			// find an instance.
			parameterObject = repository.CreateObject<PortfolioManager.DatabaseModel.Formula.BoolParameterObject>(Array.Empty<object>());
			InitializeComponent();
		}

		public PortfolioManager.DatabaseModel.Formula.BoolParameterObject ParameterObject
		{
			get
			{
				return parameterObject;
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			PortfolioManager.Validation.Validator.DatabaseModel.Formula.ParameterObjectValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.ParameterObjectValidator(parameterRepository.DatabaseModelObjectCollection, ParameterObject);
			if (!validator.Errors.HasErrors)
			{
				// The dialog closes only after a successful commit; on validation errors the user
				// can correct the input and retry.
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				Close();
				return;
			}
			ValidationHelpers.ShowValidationErrors(this, validator.Errors);
		}
	}
}
