/*
 * Abstract window base that opens owned dialogs for custom grid columns: one for creating a column
 * against a repository, one for editing columns through a collection, each passing the owner view
 * context and this window to DialogHelper.ShowOwnedDialog. It also exposes its WPF Dispatcher and
 * Close through IDispatcherHost.
 */
namespace Views
{
  using System.Windows.Threading;
  using PortfolioManager.DatabaseModel;

  /// <summary>
  ///   Interaction logic for CustomGridColumnDialogBase.xaml
  /// </summary>
  public abstract partial class CustomGridColumnDialogBase : WindowLauncher, IGridColumnView, ICollectionView, IDispatcherHost
  {
    protected CustomGridColumnDialogBase()
    {
      InitializeComponent();
    }

    public void ShowNewCustomGridColumnWindow(ViewContext2 owner, IObjectRepository<CustomGridColumnObject> columns)
    {
      // The dialog is passed as a factory lambda, so it is not created here but by whatever code
      // inside ShowOwnedDialog invokes the lambda.
      DialogHelper.ShowOwnedDialog(() => new NewCustomGridColumnWindow(owner, columns), this);
    }

    public void ShowEditCustomGridColumnWindow(ViewContext2 owner, IObjectCollection<CustomGridColumnObject, CustomGridColumnObject> columnMap)
    {
      DialogHelper.ShowOwnedDialog(() => new CustomGridColumnEditor2(owner, columnMap), this);
    }

    /// <summary>
    /// Explicit interface members map straight onto the inherited Window Dispatcher and Close, so
    /// code that holds only an IDispatcherHost can reach them.
    /// </summary>
    Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close() => Close();
  }
}
