/*
 * Edit window for the market currently selected in a model source, sharing that source's unit of
 * work through the session base class. The currency and trading-hours template lists are fetched
 * from the session on every read. Saving validates the market first: if there are no errors it
 * commits the unit of work and closes, otherwise it shows the errors and keeps the window open.
 */
namespace Views
{
    using System.Windows;
    using PortfolioManager.DatabaseModel;
    using PortfolioManager.Validation.Validator.DatabaseModel;

    [ViewName("EditMarket")]
    public sealed partial class MarketEditor : SessionWindowBase
    {
        private readonly IModelObjectSource<MarketObject> marketSource;
        private readonly ChangeLogWriter<MarketObject> changeLog;

        public MarketEditor(ViewContext2 context, IModelObjectSource<MarketObject> marketSource) : base(context, marketSource.GetUnitOfWorkProvider())
        {
            this.marketSource = marketSource;
            // Session is assigned by the base constructor, which runs before this line, so the
            // writer can read its user.
            changeLog = MarketObjectCache.CreateChangeLogWriter(Session.UserObject, marketSource);
            InitializeComponent();
        }

        public SortableBindingList<CurrencyObject> CurrencyObjects
        {
            get { return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection; }
        }

        public SortableBindingList<MarketTradingHoursTemplateObject> MarketTradingHoursTemplateObjects
        {
            get { return Session.GetTemplateMarketHoursController().GetTemplates().DatabaseModelObjectCollection; }
        }

        public MarketObject MarketObject
        {
            // Read from the source on every access, so it always reflects the current selection.
            get { return marketSource.SelectedItem(); }
        }

        public bool IsDisplayCurrencyObjectVisible
        {
            // The display currency applies only to ordinary markets; this value is evaluated again
            // on each read.
            get { return MarketObject.MarketType == MarketType.Ordinary; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without committing, so edits are left uncommitted in the unit of work.
            Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new MarketObjectValidator(MarketObject, true);
            if (!validator.Errors.HasErrors)
            {
                // The commit goes through the session provider's unit of work rather than directly
                // through marketSource.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
