/*
 * Creates a new trade-group parameter in the owning repository and commits it once it validates.
 * The object is created in the constructor, so it already exists when InitializeComponent runs.
 * Save checks it against the repository's existing objects and commits the session's unit of work.
 * If there are errors, Save shows them and keeps the window open.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views {
    [ViewName("NewTradeGroupParameter")]
    public sealed partial class NewTradeGroupParameterWindow : SessionWindowBase {
        public TradeGroupParameterObject ParameterObject { get { return _parameterObject; } }

        private readonly IObjectRepository<ParameterObject> _owningObjectCollection;

        private readonly TradeGroupParameterObject _parameterObject;

        public NewTradeGroupParameterWindow(ViewContext2 viewContext, IObjectRepository<ParameterObject> owningObjectCollection)
            : base(viewContext, owningObjectCollection.GetUnitOfWorkProvider()) {
            _owningObjectCollection = owningObjectCollection;
            // The field is readonly, so each window works on exactly one newly created object.
            _parameterObject = owningObjectCollection.CreateObject<TradeGroupParameterObject>();

            InitializeComponent();
        }

        private void Cancel(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }

        private void Save(object sender, System.Windows.RoutedEventArgs e) {
            var validator = new ParameterObjectValidator(_owningObjectCollection.DatabaseModelObjectCollection, ParameterObject);
            if (!validator.Errors.HasErrors) {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
