/// <summary>
/// The window for a new user: the user list's New opens it on the users repository, and its view
/// model creates the user there (the edit counterpart is EditUserWindow).
/// </summary>
[ViewName("NewUser")]
public sealed class NewUserView : Views.CurrencyViewBase, IPresenter, ICurrencyLoader, IDispatcherHost
{
    private readonly UserViewModel viewModel;

    public NewUserView(IObjectRepository<PortfolioManager.DatabaseModel.UserObject> users)
    {
        viewModel = new UserViewModel(this, users);
        DataContext = ViewModel();
    }

    public UserViewModel ViewModel()
    {
        return viewModel;
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
