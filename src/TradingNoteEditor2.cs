/*
 * Backs a trading note editing window by exposing save, cancel and tab-change commands for the
 * view to bind. Saving and changing tabs both copy the model's display text into the shared
 * trading note. Save then validates the note. If it is valid, Save commits the session and closes
 * the window; otherwise it shows the errors against the model's current selection state.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Validation.Validator.DatabaseModel.TradingNote;
using System.Windows.Input;

public abstract class TradingNoteEditor2<TViewModel> : PortfolioViewModelBase<TViewModel> where TViewModel : IFormulaCollectionView
{
    private readonly ICommand _saveCommand;
    private readonly ICommand _cancelCommand;
    private readonly ICommand _changingTabCommand;
    private readonly TradingNoteObject _tradingNote;

    #region Constructor

    protected TradingNoteEditor2(TViewModel viewModel, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, TradingNoteObject tradingNote)
        : base(viewModel, viewContext, unitOfWorkProvider, false)
    {
        _tradingNote = tradingNote;

        _saveCommand = new RelayCommand(Save);
        _cancelCommand = new RelayCommand(() => GetModel().Close());
        // Copies the editor's text into the note on each tab change, so the note reflects edits
        // made before the switch.
        _changingTabCommand = new RelayCommand(() => { TradingNoteObject.Text = GetModel().GetDisplayText(); });
    }

    #endregion Constructor

    #region Properties

    public abstract string Title { get; }

    public ICommand SaveCommand { get { return _saveCommand; } }

    public ICommand CancelCommand { get { return _cancelCommand; } }

    public ICommand SelectedTabChangedCommand { get { return _changingTabCommand; } }

    public TradingNoteObject TradingNoteObject
    {
        get { return _tradingNote; }
    }

    #endregion Properties

    #region Methods

    private void Save()
    {
        // The text is copied before validating, so the validator checks what is currently shown
        // rather than what the last tab change synced.
        _tradingNote.Text = GetModel().GetDisplayText();
        var validation = new TradingNoteObjectValidator(TradingNoteObject);
        if (!validation.Errors.HasErrors)
        {
            // The commit runs only when validation passes; on errors the window stays open with the
            // user's text.
            Session.GetSessionProvider().CommitChanges();
            GetModel().Close();
        }
        else
        {
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validation.Errors);
        }
    }

    #endregion Methods
}
