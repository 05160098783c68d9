/*
 * Window that shows the session's formulas in a tree and lets the user add, edit or delete them.
 * The tree's selection event feeds SelectedFormulaObject, which raises change notification through
 * SetProperty. Edit and delete act on that selection only after ValidationHelpers.ValidateFormula
 * passes. Each action ends by committing the session provider's changes.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Windows;

namespace Views
{
	[ViewName("Formulas")]
	public sealed partial class FormulasView : SessionWindowBase
	{
		public FormulasView(ViewContext2 context) : base(context, true)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Bound straight to the repository's live collection, so adds and deletes show without
		/// copying.
		/// </summary>
		public SortableBindingList<FormulaObject> FormulaObjects
		{
			get
			{
				return Session.GetFormulaRepository().Formulas().DatabaseModelObjectCollection;
			}
		}

		public FormulaObject SelectedFormulaObject
		{
			get
			{
				return this.selectedFormulaObject;
			}
			set
			{
				// The ValueHolder is built from the getter before the field changes, so it wraps
				// the previous selection, while the name delegate supplies
				// "SelectedFormulaObject".
				this.SetProperty<FormulaObject, ValueHolder<FormulaObject>>(ref this.selectedFormulaObject, value, new Func<string>(this.GetSelectedFormulaObjectPropertyName), new ValueHolder<FormulaObject>(SelectedFormulaObject));
			}
		}

		private string GetSelectedFormulaObjectPropertyName()
		{
			return this.GetPropertyName<FormulaObject>(() => this.SelectedFormulaObject);
		}

		private void addButton_Click(object sender, RoutedEventArgs e)
		{
			IModelHolder<FormulaObject> formulaQuery = Session.GetFormulaRepository().GetFormulaObjectSet();
			DialogHelper.ShowOwnedDialog(() => new NewFormulaWindow(this.PortfolioManagerState, formulaQuery), this);
			// Runs once ShowOwnedDialog returns, so the dialog's work is committed.
			Session.GetSessionProvider().CommitChanges();
		}

		private void deleteButton_Click(object sender, RoutedEventArgs e)
		{
			if (ValidationHelpers.ValidateFormula(this, SelectedFormulaObject))
			{
				if (ValidationHelpers.ConfirmYesNo(this))
				{
					// Set up on the formula collection ahead of DeleteItem and the commit.
					FormulaRepository.CreateChangeLogWriter(Session.UserObject, Session.GetFormulaRepository().Formulas());
					Session.GetFormulaRepository().Formulas().DeleteItem(SelectedFormulaObject);
					Session.GetSessionProvider().CommitChanges();
				}
			}
		}

		private void editButton_Click(object sender, RoutedEventArgs e)
		{
			if (ValidationHelpers.ValidateFormula(this, SelectedFormulaObject))
			{
				// The edit dialog gets this formula's nested collection rather than the whole
				// formula set.
				IModelCollection<FormulaObject, FormulaObject> formulaLinkQuery = Session.GetFormulaRepository().GetNestedFormulaCollection(SelectedFormulaObject);
				DialogHelper.ShowOwnedDialog(() => new EditFormulaObjectWindow(this.PortfolioManagerState, formulaLinkQuery), this);
				Session.GetSessionProvider().CommitChanges();
			}
		}

		private void formulaTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// The "as" cast yields null when nothing is selected or the node is not a
			// FormulaObject, which clears the selection.
			this.SelectedFormulaObject = (this.formulaTreeView.SelectedItem as FormulaObject);
		}

		private FormulaObject selectedFormulaObject;
	}
}
