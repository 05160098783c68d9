using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// The window a new trade expense formula is entered in.
/// </summary>
public interface IComponentHost : ICollectionView, IDispatcherHost {
}

/// <summary>
/// Base for windows that edit one trade expense formula; the formula list passed in is what the
/// save check validates the name against.
/// </summary>
public abstract class EditorViewModelBase<TView> : PortfolioViewModelBase<TView> where TView : ICollectionView, IDispatcherHost
{
	private readonly IEnumerable<TradeExpenseFormulaObject> tradeExpenseFormulaObjects;

	private readonly ICommand saveCommand;
	private readonly ICommand cancelCommand;

	private readonly DeferredValue<NotifyingReadOnlyCollection<FormulaObject>> formulaObjects;

	private readonly TradeExpenseFormulaObject tradeExpenseFormulaObject;

	public abstract string Title { get; }

	protected EditorViewModelBase(TView view, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, IEnumerable<TradeExpenseFormulaObject> tradeExpenseFormulaObjects, TradeExpenseFormulaObject tradeExpenseFormulaObject)
		: base(view, viewContext, unitOfWorkProvider, false)
	{
		this.tradeExpenseFormulaObjects = tradeExpenseFormulaObjects;
		this.tradeExpenseFormulaObject = tradeExpenseFormulaObject;

		saveCommand = new RelayCommand(ExecuteSave);
		cancelCommand = new RelayCommand(() => GetModel().Close());

		// Only the formulas of the trade expense domain can compute an expense.
		formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<FormulaObject>>(() =>
			Session.GetFormulaRepository().GetFormulasForParameter(DomainCatalog.GetInstance().GetTradeExpenseEntry()));
	}

	public ICommand SaveCommand => saveCommand;

	public ICommand CancelCommand => cancelCommand;

	public NotifyingReadOnlyCollection<FormulaObject> FormulaObjects => formulaObjects.Value;

	public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

	public TradeExpenseFormulaObject TradeExpenseFormulaObject => tradeExpenseFormulaObject;

	private void ExecuteSave()
	{
		var validator = new TradeExpenseFormulaObjectValidator(tradeExpenseFormulaObjects, TradeExpenseFormulaObject);

		// The window commits and closes only when validation passes; otherwise its errors are
		// shown.
		if (!validator.Errors.HasErrors)
		{
			Session.GetSessionProvider().CommitChanges();
			GetModel().Close();
		}
		else
		{
			ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validator.Errors);
		}
	}
}
