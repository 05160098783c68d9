/*
 * Base view model for a dialog that edits one custom grid column. The constructor wires the save
 * and cancel commands and defers loading the formula list until FormulaObjects is first read. Save
 * validates the column against the full set of columns, then either commits and closes, or shows
 * the errors and leaves the dialog open.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel;

public abstract class CustomGridColumnViewModel<TMainWindow> : PortfolioViewModelBase<TMainWindow> where TMainWindow : IParameterEditor
{
	/// <summary>
	/// Every column of the grid, passed to the validator so the edited column is checked against
	/// the others as well as on its own.
	/// </summary>
	private readonly IEnumerable<CustomGridColumnObject> CustomGridColumnObjects;

	private readonly ICommand saveCommand;
	private readonly ICommand cancelCommand;

	private readonly DeferredValue<NotifyingReadOnlyCollection<FormulaObject>> formulaObjects;

	private readonly CustomGridColumnObject customGridColumnObject;
	public abstract string Title { get; }

	protected CustomGridColumnViewModel(TMainWindow mainWindow, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, IEnumerable<CustomGridColumnObject> customGridColumnObjects, CustomGridColumnObject customGridColumnObject) : base(mainWindow, viewContext, unitOfWorkProvider, false)
	{

		this.CustomGridColumnObjects = customGridColumnObjects;
		this.customGridColumnObject = customGridColumnObject;

		saveCommand = new RelayCommand(SaveButtonClick);
		// Cancel only closes the dialog and does not commit, so edits are not saved here.
		cancelCommand = new RelayCommand(() => GetModel().Close());

		// Deferred so the catalog and repository lookups run only when the view first reads
		// FormulaObjects, not during construction; the formulas offered are those for the domain
		// entry of the grid's target type.
		formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<FormulaObject>>(() =>
		{
			var baseDomainEntry = DomainCatalog.GetInstance().GetEntryForTarget(customGridColumnObject.CustomGridObject.CustomGridTargetType);

			return Session.GetFormulaRepository().GetFormulasForParameter(baseDomainEntry);
		});
	}

	public ICommand SaveCommand => this.saveCommand;

	public ICommand CancelCommand => this.cancelCommand;

	public NotifyingReadOnlyCollection<FormulaObject> FormulaObjects => this.formulaObjects.Value;

	public CustomGridColumnObject CustomGridColumnObject => this.customGridColumnObject;

	private void SaveButtonClick()
	{
		var validator = new CustomGridColumnObjectValidator(CustomGridColumnObjects, this.CustomGridColumnObject);

		if (!validator.Errors.HasErrors)
		{
			// Commits the unit of work before closing so other views see the saved state.
			Session.GetSessionProvider().CommitChanges();
			GetModel().Close();
		}
		else
		{
			// Nothing is committed on this path, and the errors are shown against the model's
			// current selection state.
			ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validator.Errors);
		}
	}

	private void CancelButtonClick()
	{
		GetModel().Close();
	}
}
