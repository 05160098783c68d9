using System.Globalization;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// The window that edits an existing currency (CurrencyEditView).
/// </summary>
public interface CurrencyOwner : IDispatcherHost
{
}

/// <summary>
/// The window that enters a new currency (NewCurrencyWindow).
/// </summary>
public interface CurrencyPickerOwner : IDispatcherHost
{
}

/// <summary>
/// Editor of one currency, for a new one (CurrencyPickerViewModel) or an existing one
/// (CurrencyItem); the subclass gives the title. Save checks the currency as the currency list
/// does before saving, then reloads the session and closes the window; with errors the window
/// stays open and shows them. Cancel closes without saving.
/// </summary>
public abstract class CurrencyItemBase<TOwner> : ModelHolderBase<TOwner> where TOwner : IDispatcherHost
{
    private readonly IUnitOfWorkProvider unitOfWorkProvider;
    private readonly CurrencyObject currencyObject;
    private readonly ICommand saveCommand;
    private readonly ICommand cancelCommand;
    private CultureInfo selectedCultureInfo;

    protected CurrencyItemBase(TOwner owner, IUnitOfWorkProvider unitOfWorkProvider, CurrencyObject currencyObject)
        : base(owner)
    {
        this.unitOfWorkProvider = unitOfWorkProvider;
        this.currencyObject = currencyObject;
        this.saveCommand = new RelayCommand(this.Save);
        this.cancelCommand = new RelayCommand(() => this.GetModel().Close());
    }

    public abstract string Title { get; }

    public ICommand SaveCommand => this.saveCommand;

    public ICommand CancelCommand => this.cancelCommand;

    public CurrencyObject CurrencyObject => this.currencyObject;

    /// <summary>
    /// The culture that formats amounts of this currency; choosing one stores its name on the
    /// currency.
    /// </summary>
    public CultureInfo SelectedCultureInfo
    {
        get { return this.selectedCultureInfo; }
        set
        {
            if (this.SetProperty(ref this.selectedCultureInfo, value, () => this.SelectedCultureInfo) && value != null)
            {
                this.CurrencyObject.CultureName = value.Name;
            }
        }
    }

    private void Save()
    {
        var validator = new CurrencyObjectValidator(this.CurrencyObject, true);
        if (validator.Errors.HasErrors)
        {
            ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), validator.Errors);
            return;
        }

        this.unitOfWorkProvider.CommitChanges();
        this.GetModel().Close();
    }
}
