/*
 * Edits a boolean parameter that is already selected in a collection. The window treats the
 * collection's selected item as the object being edited. OK validates it against the collection's
 * children, then commits the unit of work and closes only if there are no errors. Otherwise it
 * shows the errors and stays open. Cancel only closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views {
	[DialogKey("EditBoolParameter")]
	public sealed partial class BoolParameterWindow {

		/// <summary>
		/// Source of both the edited object (its selected item) and the sibling parameters used in
		/// validation.
		/// </summary>
		private readonly IObjectCollection<ParameterObject, ParameterObject> parameterCollection;
		
		public BoolParameterWindow(ViewContext2 owner, IObjectCollection<ParameterObject, ParameterObject> collection) : base(owner, collection.GetUnitOfWorkProvider()) {
			parameterCollection = collection;
			InitializeComponent();
		}

		/// <summary>
		/// Gets the result <see cref="BoolParameterObject"/> object.
		/// </summary>
		public BoolParameterObject ParameterObject => (BoolParameterObject) parameterCollection.SelectedItem();

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) {
			Close();
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e) {
			// Validates the edited parameter against every child of the collection, which may
			// include the edited parameter itself.
			var validator = new ParameterObjectValidator(parameterCollection.GetChildren(), ParameterObject);
			if (!validator.Errors.HasErrors) {
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				Close();
				return;
			}
			// The window stays open, so the user can correct the reported fields and press OK
			// again.
			ValidationHelpers.ShowValidationErrors(this, validator.Errors);
		}
	}
}
