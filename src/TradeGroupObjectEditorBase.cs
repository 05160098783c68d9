using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// Base editor for a trade group; subclasses supply the title and whether the select status is
/// shown. The trade group union editors have the same shape in TradeGroupEditorBase.
/// </summary>
public abstract class TradeGroupObjectEditorBase<T> : PortfolioViewModelBase<T> where T : IDataBound
{
    private readonly ICommand _saveCommand;
    private readonly ICommand _cancelCommand;
    private readonly TradeGroupObject _tradeGroupObject;
    public abstract string Title { get; }
    public abstract bool IsSelectStatusVisible { get; }

    protected TradeGroupObjectEditorBase(
        T objectView,
        ViewContext2 viewContext,
        IUnitOfWorkProvider unitOfWorkProvider,
        TradeGroupObject tradeGroupObject)
        : base(objectView, viewContext, unitOfWorkProvider, false)
    {
        _tradeGroupObject = tradeGroupObject;
        _saveCommand = new RelayCommand(Save);
        _cancelCommand = new RelayCommand(() => GetModel().Close());
    }

    public ICommand SaveCommand => _saveCommand;

    public ICommand CancelCommand => _cancelCommand;

    public TradeGroupObject TradeGroupObject => _tradeGroupObject;

    public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

    /// <summary>
    /// The session is committed and the editor closed only when the group validates; otherwise the
    /// errors are shown and the editor stays open.
    /// </summary>
    private void Save()
    {
        TradeGroupObjectValidator tradeGroupObjectValidator = new TradeGroupObjectValidator(TradeGroupObject, true);
        if (tradeGroupObjectValidator.Errors.HasErrors == false)
        {
            Session.GetSessionProvider().CommitChanges();
            GetModel().Close();
        }
        else
        {
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), tradeGroupObjectValidator.Errors);
        }
    }
}
