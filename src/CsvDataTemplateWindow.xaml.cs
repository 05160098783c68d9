/*
 * Hosts a CsvDataTemplatePage as its own data context, building it from the window itself, a view
 * context and a repository of CsvDataTemplateObject items. Explicit IDispatcherHost members hand
 * out the window's Dispatcher and its inherited Close, so code that holds the window only through
 * that interface can reach both.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel.ImportTransaction;
using Views;

[ViewName("NewCsvDataTemplate")]
public sealed class CsvDataTemplateWindow : ImportColumnDialogBase, IViewContract, ICsvColumnView, ICollectionView, IDispatcherHost
{
    private readonly CsvDataTemplatePage viewModelBehavior;

    public CsvDataTemplateWindow(
        ViewContext2 targetViewContext,
        IObjectRepository<CsvDataTemplateObject> targetDataModelContainer
        )
    {
        viewModelBehavior = new CsvDataTemplatePage(
            this,
            targetViewContext,
            targetDataModelContainer
            );

        // Setting DataContext makes bindings on the window resolve against the page object built
        // just above.
        DataContext = GetViewModel();
    }

    public CsvDataTemplatePage GetViewModel()
    {
        return viewModelBehavior;
    }

    Dispatcher IDispatcherHost.Dispatcher
    {
        get
        {
            return Dispatcher;
        }
    }

    void IDispatcherHost.Close()
    {
        Close();
    }
}
