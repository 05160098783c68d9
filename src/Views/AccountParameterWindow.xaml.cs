/*
 * Dialog that creates a new account parameter object through the repository before
 * InitializeComponent, so markup bound to ParameterObject sees it on load. Validate checks that
 * object against the repository's object collection, then either commits the session's unit of
 * work and closes or shows the errors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
	[DialogKey("NewAccountParameter")]
	public sealed partial class AccountParameterWindow : SessionWindowBase
	{
		private readonly IObjectRepository<ParameterObject> _repository;
		private readonly AccountParameterObject _parameterObject;

		public AccountParameterWindow(ViewContext2 owner, IObjectRepository<ParameterObject> repository)
			: base(owner, repository.GetUnitOfWorkProvider())
		{
			_repository = repository;
			_parameterObject = repository.CreateObject<AccountParameterObject>(Array.Empty<object>());
			InitializeComponent();
		}

		public AccountParameterObject ParameterObject
		{
			get { return _parameterObject; }
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void ValidateButton_Click(object sender, RoutedEventArgs e)
		{
			var validator = new ParameterObjectValidator(_repository.DatabaseModelObjectCollection, ParameterObject);
			// Changes are committed only when the validator reports no errors; otherwise the
			// window stays open for correction.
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
