/*
 * Dialog that creates a trade groups parameter in the given repository and saves it only after
 * validation. The new object is created in the constructor and exposed through ParameterObject for
 * the view to bind. OK validates it against the repository's whole parameter collection and
 * commits the session's unit of work only when there are no errors. Otherwise it shows the errors
 * and stays open.
 */
namespace Views {
    [ViewName("NewTradeGroupsParameter")]
    public sealed partial class TradeGroupsParameterDialog : SessionWindowBase {
        private readonly IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> repository;
        private readonly PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject parameterObject;
        public TradeGroupsParameterDialog(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> repository) : base(context, repository.GetUnitOfWorkProvider()) {
            this.repository = repository;
            // The object is created before InitializeComponent so that bindings to ParameterObject
            // find it at load time.
            parameterObject = repository.CreateObject<PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject>();
            InitializeComponent();
        }
        public PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject ParameterObject {
            get {
                return parameterObject;
            }
        }
        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }
        private void OnOkClick(object sender, System.Windows.RoutedEventArgs e) {
            // The validator gets the whole collection as well as the new object, so it can check
            // the object against existing parameters.
            PortfolioManager.Validation.Validator.DatabaseModel.Formula.ParameterObjectValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.ParameterObjectValidator(repository.DatabaseModelObjectCollection, ParameterObject);
            if (!validator.Errors.HasErrors) {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
