/*
 * Edits the selected market trading-hours period and commits it through the session's unit of
 * work. The period is read from the owning source on each access. Save commits and closes only
 * when the period is valid; otherwise it shows the errors and leaves the window open. Cancel
 * closes without committing.
 */
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views {
    [ViewName("EditMarketTradingHoursPeriod")]
    public sealed partial class EditMarketTradingHoursPeriod : SessionWindowBase {
        public MarketTradingHoursPeriodObject MarketTradingHoursPeriodObject { get { return _owningObject.SelectedItem(); } }

        private readonly IModelObjectSource<MarketTradingHoursPeriodObject> _owningObject;

        public EditMarketTradingHoursPeriod(ViewContext2 viewContext, IModelObjectSource<MarketTradingHoursPeriodObject> ownerCalendarItem)
            : base(viewContext, ownerCalendarItem.GetUnitOfWorkProvider()) {
            _owningObject = ownerCalendarItem;
            InitializeComponent();
        }

        private void Cancel(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }

        private void Save(object sender, System.Windows.RoutedEventArgs e) {
            // No sibling collection is passed to the validator, so only the period itself is
            // checked.
            var validator = new MarketTradingHoursPeriodObjectValidator(MarketTradingHoursPeriodObject);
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
