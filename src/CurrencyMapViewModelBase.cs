/*
 * A base view model for editing a currency conversion map. It exposes save and cancel commands,
 * the formulas for one catalog entry (loaded on first read), and ticker and currency lists read
 * from the session. Save validates the map and, only when there are no errors, commits the session
 * and closes the window. Cancel closes the window without calling CommitChanges. Subclasses supply
 * the Title.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.Validation.Validator.DatabaseModel;

public abstract class CurrencyMapViewModelBase<T> : PortfolioViewModelBase<T>
    where T : IEditableEntity
{
    private readonly ICommand saveCommand;
    private readonly ICommand cancelCommand;
    /// <summary>
    /// The formula query runs on the first read of FormulaObjects, and the result is reused after
    /// that.
    /// </summary>
    private readonly DeferredValue<NotifyingReadOnlyCollection<FormulaObject>> formulaObjects;
    private readonly CurrencyConversionMapObject currencyConversionMapObject;

    protected CurrencyMapViewModelBase(T context, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider,
        CurrencyConversionMapObject currencyConversionMapObject)
        : base(context, viewContext, unitOfWorkProvider, false)
    {
        this.currencyConversionMapObject = currencyConversionMapObject;
        saveCommand = new RelayCommand(ExecuteSave);
        // Cancel only closes the window. It never calls CommitChanges, so edits made here are not
        // committed by this command.
        cancelCommand = new RelayCommand(
            () =>
            {
                GetModel().Close();
            }
        );
        formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<FormulaObject>>(
            () =>
            {
                // The formulas are filtered by the catalog's secondary entry, not by anything in
                // the map being edited.
                var baseDomainEntry = DomainCatalog.GetInstance().GetSecondaryEntry();
                return Session.GetFormulaRepository().GetFormulasForParameter(baseDomainEntry);
            }
        );
    }

    public abstract string Title { get; }

    public ICommand SaveCommand => saveCommand;

    public ICommand CancelCommand => cancelCommand;

    public NotifyingReadOnlyCollection<FormulaObject> FormulaObjects => formulaObjects.Value;

    /// <summary>
    /// Each read goes back to the session for the collection, so no copy is kept in this class.
    /// </summary>
    public SortableBindingList<CurrencyPairTickerObject> CurrencyPairTickerObjects =>
        Session.GetCurrencyPairCollection().GetTickers().DatabaseModelObjectCollection;

    public SortableBindingList<CurrencyObject> CurrencyObjects =>
        Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

    public CurrencyConversionMapObject CurrencyConversionMapObject => currencyConversionMapObject;

    private void ExecuteSave()
    {
        // A new validator is built on each save, so its errors reflect the map as it is at that
        // moment.
        var validator = new CurrencyConversionMapObjectValidator(CurrencyConversionMapObject);
        // The commit happens before Close, so the rest of the application sees the saved map as soon
        // as the window goes away.
        if (!validator.Errors.HasErrors)
        {
            Session.GetSessionProvider().CommitChanges();
            GetModel().Close();
        }
        else
        {
            // On errors nothing is committed and the window stays open.
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validator.Errors);
        }
    }
}
