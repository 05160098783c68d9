/*
 * Hosts the dialog that edits a custom grid: the constructor builds a CustomGridView from this
 * window, the owner context and the object source, and binds it as the data context.
 */
#region
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

#endregion

[ViewName("EditCustomGrid")]
public sealed class CustomGridEditWindow : Views.CustomGridColumnDialogBase, GridOwner,
  IGridColumnView,
  ICollectionView,
  IDispatcherHost
{
  // --- внутренние поля -------------------------------------------------
  private readonly CustomGridView viewModel;

  // --- конструктор -----------------------------------------------------
  public CustomGridEditWindow(ViewContext2 owner, IModelObjectSource<CustomGridObject> source)
  {
    this.viewModel = new CustomGridView(this, owner, source);
    this.DataContext = viewModel;
  }

  public CustomGridView GetViewModel()
  {
    return this.viewModel;
  }

  /// <summary>
  /// These explicit members pass the window's own Dispatcher and Close through to IDispatcherHost.
  /// </summary>
  Dispatcher IDispatcherHost.Dispatcher => this.Dispatcher;

  void IDispatcherHost.Close() => this.Close();
}
