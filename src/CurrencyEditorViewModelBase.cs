using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Backs a currency editor screen; Title and UserObject come from the concrete screen.
/// </summary>
public abstract class CurrencyEditorViewModelBase<T> : ModelHolderBase<T> where T : ICurrencyLoader
{
	private readonly CurrencySource currencySource;
	private readonly IUnitOfWorkProvider _UnitOfWorkProvider;
	private readonly ICommand save;
	private readonly ICommand cancel;
	private readonly ICommand addCurrency;

	public abstract string Title { get; }
	public abstract UserObject UserObject { get; }

	protected CurrencyEditorViewModelBase(
		T model, IUnitOfWorkProvider unitOfWorkProvider)
		: base(model)
	{
		_UnitOfWorkProvider = unitOfWorkProvider;
		// Opened read-only, since it only supplies currencies to pick from.
		currencySource = new CurrencySource(_UnitOfWorkProvider, false);
		save = new RelayCommand(ValidateAndSaveUserObject);
		cancel = new RelayCommand(() => GetModel().Close());
		// Each run loads the current currency holder into the model, not a copy taken at
		// construction.
		addCurrency = new RelayCommand(() => GetModel().ShowNewCurrencyWindow(currencySource.GetCurrencyHolder()));
	}

	protected IUnitOfWorkProvider GetSession()
	{
		return _UnitOfWorkProvider;
	}

	public ICommand SaveCommand
	{
		get { return save; }
	}

	public ICommand CancelCommand
	{
		get { return cancel; }
	}

	public ICommand AddCurrencyCommand
	{
		get
		{
			return this.addCurrency;
		}

	}

	public SortableBindingList<CurrencyObject> CurrencyObjects
	{
		get { return currencySource.GetCurrencyHolder().DatabaseModelObjectCollection; }
	}

	/// <summary>
	/// Validates the user object before anything is committed; with errors the model is left as it
	/// is and the errors are shown.
	/// </summary>
	private void ValidateAndSaveUserObject()
	{
		PortfolioManager.Validation.Validator.DatabaseModel.UserObjectValidator userObjectValidator
			= new PortfolioManager.Validation.Validator.DatabaseModel.UserObjectValidator(UserObject, true);
		if (!userObjectValidator.Errors.HasErrors)
		{
			// The commit comes before the window closes.
			GetSession().CommitChanges();
			GetModel().Close();
		}
		else
		{
			ValidationHelper.ShowErrors(GetModel().GetSelectionState(), userObjectValidator.Errors);
		}
	}

}
