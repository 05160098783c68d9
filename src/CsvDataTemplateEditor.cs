/*
 * A view registered under a view name that creates its view model from the context and the CSV
 * data template source, then binds to it. It exposes its own dispatcher and close through
 * IDispatcherHost.
 */
using System.Windows.Threading;
using Views;

[ViewName("EditCsvDataTemplate")]
public sealed class CsvDataTemplateEditor : ImportColumnDialogBase, IEditorView, ICsvColumnView, ICollectionView, IDispatcherHost
{
    private readonly CsvDataTemplateView viewModel;

    public CsvDataTemplateEditor(ViewContext2 context, IModelObjectSource<PortfolioManager.DatabaseModel.ImportTransaction.CsvDataTemplateObject> source)
    {
        // The view model exists before DataContext is assigned, so bindings resolve against a
        // ready object.
        viewModel = new CsvDataTemplateView(this, context, source);
        DataContext = GetViewModel();
    }

    public CsvDataTemplateView GetViewModel()
    {
        return viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher
    {
        get
        {
            return this.Dispatcher;
        }
    }

    void IDispatcherHost.Close()
    {
        this.Close();
    }
}
