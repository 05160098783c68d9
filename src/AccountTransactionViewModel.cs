using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// Editing form for an account transaction; Save validates first and Cancel closes without
/// validating.
/// </summary>
public abstract class AccountTransactionViewModel<T> : PortfolioViewModelBase<T> where T : IActivatable
{
	private readonly ICommand saveCommand;

	private readonly ICommand cancelCommand;

	private readonly AccountTransactionObject accountTransactionObject;

	public abstract string Title { get; }

	protected AccountTransactionViewModel(T model, ViewContext2 context, IUnitOfWorkProvider unitOfWorkProvider, AccountTransactionObject accountTransactionObject)
		: base(model, context, unitOfWorkProvider, false)
	{
		this.accountTransactionObject = accountTransactionObject;
		this.saveCommand = new RelayCommand(this.Save);
		this.cancelCommand = new RelayCommand(() => this.GetModel().Close());
		this.LinkProperties();
	}

	public ICommand SaveCommand
	{
		get { return this.saveCommand; }
	}

	public ICommand CancelCommand
	{
		get { return this.cancelCommand; }
	}

	public bool IsCurrencyDifferent
	{
		get
		{
			// Compares by reference, so two currency objects holding equal data still count as
			// different.
			CurrencyObject source = this.AccountTransactionObject.CurrencyConversionRateObject.SourceCurrencyObject;
			CurrencyObject target = this.AccountTransactionObject.CurrencyConversionRateObject.TargetCurrencyObject;
			return !ReferenceEquals(source, target);
		}
	}

	public SortableBindingList<CurrencyObject> CurrencyObjects
	{
		get { return this.Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; }
	}

	public AccountTransactionObject AccountTransactionObject
	{
		get { return this.accountTransactionObject; }
	}

	private void LinkProperties()
	{
		// Only source currency changes raise IsCurrencyDifferent; a target change alone does not
		// notify the view.
		this.GetPropertyChangedLinks().WatchShallow<AccountTransactionViewModel<T>, CurrencyObject, bool>(
			this,
			x => x.AccountTransactionObject.CurrencyConversionRateObject.SourceCurrencyObject,
			() => this.IsCurrencyDifferent);
	}

	private void Save()
	{
		var currencyConversionRateValidator = new CurrencyConversionRateObjectValidator(this.AccountTransactionObject.CurrencyConversionRateObject);
		var accountTransactionValidator = new AccountTransactionObjectValidator(this.AccountTransactionObject);
		// Conversion rate errors and transaction errors are merged so all are shown together in
		// one pass.
		Errors errors = Errors.Merge(new IReadOnlyErrors[] { currencyConversionRateValidator.Errors, accountTransactionValidator.Errors });

		if (!errors.HasErrors)
		{
			// The provider commits only after validation passes; with errors the form stays
			// open and nothing is committed.
			this.Session.GetSessionProvider().CommitChanges();
			this.GetModel().Close();
			return;
		}

		ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), errors);
	}
}
