/*
 * Hosts the editor for a CSV data column's preprocessing code. The constructor builds a
 * CsvColumnPreprocessor adapter, binds it as DataContext and seeds the input text from the
 * column's PreprocessingCode. IDispatcherHost members forward to the window's own Dispatcher and
 * Close.
 */
using System.Windows;
using PortfolioManager.DatabaseModel.ImportTransaction;
using System.Windows.Threading;

[ViewName("EditCsvDataColumn")]
public sealed class CsvDataColumnEditWindow : Views.ViewWindowBase, CsvImportWizardModel, IStringSetting, ICollectionView, IDispatcherHost
{
  private readonly CsvColumnPreprocessor m_Adapter;

  public CsvDataColumnEditWindow(ViewContext2 parent, IObjectCollection<CsvDataColumnObject, CsvDataColumnObject> desiredSelectedObject)
  {
    // The adapter must exist before the next two lines, since both reach it through GetViewModel.
    m_Adapter = new CsvColumnPreprocessor(this, parent, desiredSelectedObject);

    DataContext = GetViewModel();
    SetInputText(GetViewModel().CsvDataColumnObject.PreprocessingCode);
  }

  public CsvColumnPreprocessor GetViewModel()
  {
    return m_Adapter;
  }

  Dispatcher IDispatcherHost.Dispatcher
  {
    get { return Dispatcher; }
  }

  void IDispatcherHost.Close()
  {
    Close();
  }
}
