/*
 * View model for editing a user. It creates a new UserObject through the repository and exposes it
 * via the UserObject override. The base gets the repository's unit-of-work provider.
 */
using PortfolioManager;
using PortfolioManager.DatabaseModel;

public sealed class UserViewModel : CurrencyEditorViewModelBase<IPresenter> {
    private readonly IObjectRepository<UserObject> repository;
    private readonly UserObject userObject;

    public UserViewModel(IPresenter presenter, IObjectRepository<UserObject> repository)
        : base(presenter, repository.GetUnitOfWorkProvider()) {
        this.repository = repository;
        userObject = repository.CreateObject<UserObject>();
    }

    public override string Title => StringResolver.GetString(-997538733);

    public override UserObject UserObject => userObject;
}
