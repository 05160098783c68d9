/*
 * Creates a new date-time parameter through a repository and lets the user fill it in. OK
 * validates the new object against the repository's existing objects. If validation passes, it
 * commits the session's unit of work and closes; if not, it shows the errors and the dialog stays
 * open.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views {
	[DialogKey("NewDateTimeParameter")]
	public sealed partial class DateTimeParameterWindow {

		private readonly IObjectRepository<ParameterObject> parameterRepository;
		private readonly DateTimeParameterObject parameterObject;
		
		public DateTimeParameterWindow(ViewContext2 owner, IObjectRepository<ParameterObject> repository) : base(owner, repository.GetUnitOfWorkProvider()) {
			parameterRepository = repository;
			// Created before InitializeComponent, so ParameterObject already returns the new
			// object while the window's content is built.
			parameterObject = repository.CreateObject<DateTimeParameterObject>();
			InitializeComponent();
		}

		public DateTimeParameterObject ParameterObject => parameterObject;

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) {
			// Only closes; the created object is not committed here.
			Close();
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e) {
			// Checks the new object against the repository's existing objects rather than against
			// a selected parent's children.
			var validator = new ParameterObjectValidator(parameterRepository.DatabaseModelObjectCollection, ParameterObject);
			if (!validator.Errors.HasErrors) {
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				Close();
				return;
			}
			ValidationHelpers.ShowValidationErrors(this, validator.Errors);
		}
	}
}
