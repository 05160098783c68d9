/*
 * Backs an account edit view: it holds the AccountObject being edited and exposes Save and Cancel
 * commands to the view. Save validates the account object first. With no errors it commits the
 * session provider's changes and closes the model; otherwise it shows the validation errors
 * against the model's current selection state. Cancel only closes the model.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

public abstract class AccountEditViewModel<TEntity> : PortfolioViewModelBase<TEntity> where TEntity : IAccountEntity
{
    private readonly ICommand _saveCommand;
    private readonly ICommand _cancelCommand;
    private readonly AccountObject _accountObject;

    protected AccountEditViewModel(
        TEntity entity,
        ViewContext2 viewContext,
        IUnitOfWorkProvider unitOfWorkProvider,
        AccountObject accountObject) :
        base(entity, viewContext, unitOfWorkProvider, false)
    {
        _accountObject = accountObject;
        _saveCommand = new RelayCommand(Save);
        // Cancel closes the model without calling CommitChanges, so this command does not save
        // pending edits.
        _cancelCommand = new RelayCommand(() => GetModel().Close());
    }

    public ICommand SaveCommand => _saveCommand;

    public ICommand CancelCommand => _cancelCommand;

    public AccountObject AccountObject => _accountObject;

    private void Save()
    {
        // A fresh validator is built on every save, so errors reflect the account object's current
        // values.
        var validator = new AccountObjectValidator(AccountObject, true);
        // On success the unit of work provider commits before the view closes.
        if (!validator.Errors.HasErrors)
        {
            Session.GetSessionProvider().CommitChanges();
            GetModel().Close();
            return;
        }

        // On any error nothing is committed and the model is not closed, so the user can correct
        // the fields and save again.
        ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validator.Errors);
    }
}
