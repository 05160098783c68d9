using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.Validation.Validator.DatabaseModel.ImportTransaction;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

public abstract class CsvDataColumnEditorViewModel<T> : PortfolioViewModelBase<T>
    where T : IStringSetting
{
    private readonly IEnumerable<CsvDataColumnObject> availableCsvDataColumnObjects;
    private readonly ICommand saveCommand;
    private readonly ICommand cancelCommand;
    private readonly ICommand testCodeCommand;
    private readonly CsvDataColumnObject csvDataColumnObject;

    public abstract string Title { get; }

    protected CsvDataColumnEditorViewModel(T mainWindowViewModel, ViewContext2 viewContext,
        IUnitOfWorkProvider unitOfWorkProvider,
        IEnumerable<CsvDataColumnObject> availableCsvDataColumnObjects,
        CsvDataColumnObject csvDataColumnObject)
        : base(mainWindowViewModel, viewContext, unitOfWorkProvider, false)
    {
        this.availableCsvDataColumnObjects = availableCsvDataColumnObjects;
        this.csvDataColumnObject = csvDataColumnObject;
        saveCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(Save);
        cancelCommand =
            new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => GetModel().Close());
        testCodeCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(TestCode);
    }

    public ICommand SaveCommand => saveCommand;

    public ICommand CancelCommand => cancelCommand;

    public ICommand TestCodeCommand => testCodeCommand;

    public SortableBindingList<CurrencyObject> CurrencyObjects =>
        Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

    public CsvDataColumnObject CsvDataColumnObject => csvDataColumnObject;

    private void Save()
    {
        CsvDataColumnObject.PreprocessingCode = GetModel().GetInputText();
        CsvDataColumnObjectValidator validator =
            new CsvDataColumnObjectValidator(availableCsvDataColumnObjects, CsvDataColumnObject);
        if (validator.Errors.HasErrors)
        {
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validator.Errors);
            return;
        }

        Session.GetSessionProvider().CommitChanges();
        GetModel().Close();
    }

    private void TestCode()
    {
        string code = GetModel().GetInputText();
        if (string.IsNullOrWhiteSpace(code))
        {
            GetModel().GetSelectionState().ShowMessage(StringResolver.GetString(-997539241),
                StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Hand,
                MessageBoxResult.None);
            return;
        }

        string path;
        if (GetModel().TryGetInput(out path))
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                GetModel().GetSelectionState().ShowMessage(StringResolver.GetString(-997539270),
                    StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Hand,
                    MessageBoxResult.None);
                return;
            }

            EvaluationResult<string> result = RequestHelper.QueryString(code,
                engine => engine.SetVariable(StringResolver.GetString(-997460608), path));
            if (result.GetKind() == ResultState.Failure)
            {
                ValidationHelper.ShowOperationResult(GetModel().GetSelectionState(), result.GetError());
                return;
            }

            GetModel().GetSelectionState().ShowMessage(result.Value, StringResolver.GetString(-997539297),
                MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None);
        }
    }
}
