[ViewName("EditUser")]
public sealed class EditUserWindow : Views.CurrencyViewBase, ItemOwner, ICurrencyLoader, IDispatcherHost
{
    private readonly UserObjectItem viewModel;

    public EditUserWindow(IModelObjectSource<PortfolioManager.DatabaseModel.UserObject> source)
    {
        // The view model receives this window, so it can close the window and reach the dispatcher
        // through IDispatcherHost.
        viewModel = new UserObjectItem(this, source);
        DataContext = ViewModel();
    }

    public UserObjectItem ViewModel()
    {
        return viewModel;
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close()
    {
        Close();
    }
}
