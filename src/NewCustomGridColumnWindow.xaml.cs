using PortfolioManager.DatabaseModel;
using Views;

[ViewName("NewCustomGridViewColumn")]
public sealed class NewCustomGridColumnWindow : DialogWindowBase, ViewContext, IParameterEditor, ICollectionView, IDispatcherHost
{
    private readonly CustomGridColumnEditor viewModel;

    /// <summary>
    /// The view model is built before DataContext is set, so bindings see a ready editor.
    /// </summary>
    public NewCustomGridColumnWindow(ViewContext2 context, IObjectRepository<CustomGridColumnObject> columns)
    {
        viewModel = new CustomGridColumnEditor(this, context, columns);
        DataContext = GetViewModel();
    }

    public CustomGridColumnEditor GetViewModel()
    {
        return viewModel;
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close() => Close();
}
