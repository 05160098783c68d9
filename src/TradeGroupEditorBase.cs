/*
 * Serves as the base view model for editing a trade group union object. It offers save and cancel
 * commands, and it lists currencies and trade groups drawn from the session. Saving validates the
 * union object before the session commits.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

public abstract class TradeGroupEditorBase<T> : PortfolioViewModelBase<T> where T : IDataBound
{
    private readonly ICommand _saveCommand;
    private readonly ICommand _cancelCommand;
    private readonly TradeGroupUnionObject _tradeGroupUnionObject;
    public abstract string Title { get; }
    public abstract bool IsSelectStatusVisible { get; }

    protected TradeGroupEditorBase(
        T objectView,
        ViewContext2 viewContext,
        IUnitOfWorkProvider unitOfWorkProvider,
        TradeGroupUnionObject tradeGroupUnionObject)
        : base(objectView, viewContext, unitOfWorkProvider, false)
    {
        _tradeGroupUnionObject = tradeGroupUnionObject;
        _saveCommand = new RelayCommand(Save);
        // Cancel only closes the editor, and nothing in the session is committed here.
        _cancelCommand = new RelayCommand(() => GetModel().Close());
    }

    public ICommand SaveCommand => _saveCommand;

    public ICommand CancelCommand => _cancelCommand;

    public TradeGroupUnionObject TradeGroupUnionObject => _tradeGroupUnionObject;

    /// <summary>
    /// Each read re-fetches the list from the session's currency source.
    /// </summary>
    public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

    /// <summary>
    /// Each read re-fetches the list from the session's trade group repository.
    /// </summary>
    public SortableBindingList<TradeGroupObject> TradeGroupObjects => Session.GetTradeGroupRepository().GetGroups().DatabaseModelObjectCollection;
    private void Save()
    {
        TradeGroupUnionObjectValidator tradeGroupUnionObjectValidator = new TradeGroupUnionObjectValidator(TradeGroupUnionObject, true);
        // The session is committed and the editor closed only when validation finds no errors;
        // otherwise the editor stays open and the errors are shown.
        if (tradeGroupUnionObjectValidator.Errors.HasErrors == false)
        {
            Session.GetSessionProvider().CommitChanges();
            GetModel().Close();
        }
        else
        {
            // The errors are shown against the model's current selection state.
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), tradeGroupUnionObjectValidator.Errors);
        }
    }
}
