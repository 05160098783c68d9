/*
 * Watch-list counterpart of the ticker parameter dialog. It reads the selected watch-list
 * parameter from the collection, validates it together with the collection's children, and commits
 * the session's unit of work and closes only if no errors are found. Otherwise it shows the
 * errors. Cancel just closes.
 */
namespace Views
{
  using System.Windows;
  using PortfolioManager.DatabaseModel.Formula;
  using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

  /// <summary>
  ///   Interaction logic for WatchListParameterDialog.xaml
  /// </summary>
  [ViewName("EditWatchListParameter")]
  public sealed partial class WatchListParameterDialog : SessionWindowBase
  {
    private readonly IObjectCollection<ParameterObject, ParameterObject> _parameters;

    public WatchListParameterDialog(ViewContext2 viewContext, IObjectCollection<ParameterObject, ParameterObject> parameters)
      : base(viewContext, parameters.GetUnitOfWorkProvider())
    {
      _parameters = parameters;
      InitializeComponent();
    }

    /// <summary>
    /// Reads the selection anew each time. The cast fails if the selected parameter is not a
    /// WatchListParameterObject.
    /// </summary>
    public WatchListParameterObject ParameterObject => (WatchListParameterObject)_parameters.SelectedItem();

    private void Cancel(object sender, RoutedEventArgs e) => Close();

    private void Ok(object sender, RoutedEventArgs e)
    {
      // Both the edited parameter and the collection's children go to the validator, so its checks
      // can involve the other parameters.
      var validator = new ParameterObjectValidator(_parameters.GetChildren(), ParameterObject);

      if (validator.Errors.HasErrors)
      {
        ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        return;
      }

      // Commit is skipped whenever the earlier return fires, so invalid input is never committed
      // here.
      Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
      Close();
    }
  }
}
