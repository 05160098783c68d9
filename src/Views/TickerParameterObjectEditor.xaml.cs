/*
 * Creates a new ticker parameter through a repository and lets the user fill it in. OK validates
 * the new object against the repository's existing objects. If there are no errors, it commits the
 * session's unit of work and closes; otherwise it shows the errors and the dialog stays open.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views {
	[DialogKey("NewTickerParameter")]
	public sealed partial class TickerParameterWindow {
		
		private readonly IObjectRepository<ParameterObject> parameterRepository;
		private readonly TickerParameterObject parameterObject;

		public TickerParameterWindow(ViewContext2 owner, IObjectRepository<ParameterObject> repository) : base(owner, repository.GetUnitOfWorkProvider()) {
			parameterRepository = repository;
			// Created before InitializeComponent, so ParameterObject already returns the new
			// ticker object while the window loads.
			parameterObject = repository.CreateObject<TickerParameterObject>();
			InitializeComponent();
		}

		public TickerParameterObject ParameterObject => parameterObject;

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) {
			// Closes without committing the created object.
			Close();
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e) {
			// The ticker is checked against the repository's existing objects.
			var validator = new ParameterObjectValidator(parameterRepository.DatabaseModelObjectCollection, ParameterObject);
			if (!validator.Errors.HasErrors) {
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				Close();
				return;
			}
			// The dialog stays open with the errors shown, so the user can retry.
			ValidationHelpers.ShowValidationErrors(this, validator.Errors);
		}
	}
}
