/*
 * Window for adding a CSV import column. It builds its panel view model over the given repository,
 * binds the view model as its data context and fills the input text with the column's
 * preprocessing code. Explicit IDispatcherHost members pass through to the base window's
 * dispatcher and Close.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel.ImportTransaction;
using Views;

/// <summary>
/// New corresponding CSV import column.
/// </summary>
[ViewName("NewCsvDataColumn")]
public sealed class NewCsvDataColumnWindow : ViewWindowBase, IntermediateAssistantWindow, IStringSetting, ICollectionView, IDispatcherHost
{
    private readonly CsvDataColumnPanel _viewModel;

    public NewCsvDataColumnWindow(ViewContext2 context, IObjectRepository<CsvDataColumnObject> repository)
    {
        this._viewModel = new CsvDataColumnPanel(this, context, repository);
        this.DataContext = this.GetViewModel();
        SetInputText(GetViewModel().CsvDataColumnObject.PreprocessingCode);
    }

    public CsvDataColumnPanel GetViewModel()
    {
        return this._viewModel;
    }

    Dispatcher IDispatcherHost.Dispatcher
    {
        get { return base.Dispatcher; }
    }

    void IDispatcherHost.Close()
    {
        this.Close();
    }
}
