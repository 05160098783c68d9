/*
 * Lets the user build a new market trading hours template in a window. The constructor creates an
 * empty template from the repository, wraps it in a session provider whose period repository and
 * period sets feed every period button, and binds time zone handling through property-changed
 * links. The add and edit buttons open owned period dialogs; delete asks for confirmation first;
 * copy hands the selected period to the splitter. Save validates the template, commits the
 * session's unit of work and closes, while a failed validation leaves the window open with nothing
 * committed.
 */
namespace Views {

    using PortfolioManager.DatabaseModel;

    using PortfolioManager.Util.PropertyChangedLinker;

    using PortfolioManager.Validation.Validator.DatabaseModel;

    using PortfolioManager.UI.Window.MarketTradingHoursTemplate.Common;

    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Interaction logic for AddMarketTradingHoursTemplateWindow.xaml
    /// </summary>
    [ViewName("NewMarketTradingHoursTemplate")]
    public sealed partial class AddMarketTradingHoursTemplateWindow : SessionWindowBase, IMarketTradingHoursTemplateWindow, INotifyPropertyChanged {

        #region Fields

        /// <summary>
        /// Built from RaisePropertyChanged, so linked changes surface as this window's own
        /// PropertyChanged notifications.
        /// </summary>
        private readonly PropertyChangedLinks     _propertyChangedLinks;
        private readonly IObjectRepository<MarketTradingHoursTemplateObject> _dataModelObjectCollection;
        /// <summary>
        /// Created once per window, so each window edits its own new template.
        /// </summary>
        private readonly MarketTradingHoursTemplateObject _marketTradingHoursTemplateObject;
        private readonly SessionProvider _sessionProvider;

        private readonly ChangeLogWriter<MarketTradingHoursTemplateObject> _changeLogWriter;

        /// <summary>
        /// The period that the edit, delete and copy buttons act on.
        /// </summary>
        private MarketTradingHoursPeriodObject _selectedMarketTradingHoursPeriodObject;
        private TimeZoneInfo _selectedTimeZoneInfo;

        #endregion

        #region Constructors

        public AddMarketTradingHoursTemplateWindow(ViewContext2 portfolioManagerState, IObjectRepository<MarketTradingHoursTemplateObject> dataModelObjectCollection)
            : base(portfolioManagerState, dataModelObjectCollection.GetUnitOfWorkProvider()) {
            _dataModelObjectCollection = dataModelObjectCollection;
            // Created first because the session provider and the change log writer below both take
            // this template.
            _marketTradingHoursTemplateObject = dataModelObjectCollection.CreateObject<MarketTradingHoursTemplateObject>(Array.Empty<object>());
            _sessionProvider = new SessionProvider(dataModelObjectCollection.GetUnitOfWorkProvider(), false, _marketTradingHoursTemplateObject);
            _changeLogWriter = TemplateMarketHoursController.CreateChangeLogWriter(Session.UserObject, dataModelObjectCollection, _marketTradingHoursTemplateObject, _sessionProvider.GetPeriodRepository());

            // Must exist before BindTimeZone, which receives these links.
            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            MarketHoursPeriodSplitter.BindTimeZone(_propertyChangedLinks, this);
            // Load the xaml file into the window
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void AddMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            // The period set is passed to the add dialog, which works on it directly.
            IModelHolder<MarketTradingHoursPeriodObject> marketTradingHoursPeriodObjects = _sessionProvider.GetPeriodObjectSet();
            DialogHelper.ShowOwnedDialog(() => new MarketTradingHoursPeriodWindow(PortfolioManagerState, marketTradingHoursPeriodObjects), this);
        }

        private void EditMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            // Each period action stops here when the selected period fails validation, with this
            // window passed to the helper.
            if(!ValidationHelpers.ValidateMarketTradingHoursPeriod(this, SelectedMarketTradingHoursPeriodObject)) {
                return;
            }
            // A nested collection scoped to the selected period is what the edit dialog receives.
            IModelCollection<MarketTradingHoursPeriodObject, MarketTradingHoursPeriodObject> marketTradingHoursPeriodObjectSelector =
                _sessionProvider.GetNestedPeriodCollection(SelectedMarketTradingHoursPeriodObject);
            DialogHelper.ShowOwnedDialog(() => new EditMarketTradingHoursPeriod(PortfolioManagerState, marketTradingHoursPeriodObjectSelector), this);
        }

        private void DeleteMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            if(!ValidationHelpers.ValidateMarketTradingHoursPeriod(this, SelectedMarketTradingHoursPeriodObject)) {
                return;
            }
            // The period is removed from the session's period repository only when the user
            // answers yes.
            if(ValidationHelpers.ConfirmYesNo(this)) {
                _sessionProvider.GetPeriodRepository().DeleteItem(SelectedMarketTradingHoursPeriodObject);
            }
        }

        private void CopyMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            if(!ValidationHelpers.ValidateMarketTradingHoursPeriod(this, SelectedMarketTradingHoursPeriodObject)) {
                return;
            }
            // The splitter gets the session provider along with the period, so what it produces
            // goes into the same session.
            MarketHoursPeriodSplitter.SplitPeriodsByDay(SelectedMarketTradingHoursPeriodObject, _sessionProvider);
        }

        private void PortfolioManagerWindowCloseButton_OnClick(object sender, RoutedEventArgs e) {
            Close();
        }

        private void SaveChangesButton_Click(object sender, RoutedEventArgs e) {
            // The validator checks the template together with its periods from this session.
            MarketTradingHoursTemplateObjectValidator marketTradingHoursTemplateObjectValidator = new MarketTradingHoursTemplateObjectValidator(MarketTradingHoursTemplateObject, true);
            // On any error the messages are shown and the method returns, so the window stays open
            // and nothing is committed.
            if(marketTradingHoursTemplateObjectValidator.Errors.HasErrors) {
                ValidationHelpers.ShowValidationErrors(this, marketTradingHoursTemplateObjectValidator.Errors);
                return;
            }
            // Commits through the unit of work of the base class's Session, then closes the
            // window.
            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            Close();
        }

        #endregion

        #region Properties

        public MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject => _marketTradingHoursTemplateObject;
        /// <summary>
        /// Reads the period repository's collection on each access instead of holding its own copy.
        /// </summary>
        public SortableBindingList<MarketTradingHoursPeriodObject> MarketTradingHoursPeriodObjects => _sessionProvider.GetPeriodRepository().DatabaseModelObjectCollection;

        public MarketTradingHoursPeriodObject SelectedMarketTradingHoursPeriodObject {
            get => _selectedMarketTradingHoursPeriodObject;
            // SetProperty gets both the property name and an anonymous object carrying the new
            // value.
            set => this.SetProperty(ref _selectedMarketTradingHoursPeriodObject, value, () => this.GetPropertyName(() => SelectedMarketTradingHoursPeriodObject), new { SelectedMarketTradingHoursPeriodObject });
        }

        public TimeZoneInfo SelectedTimeZoneInfo {
            get => _selectedTimeZoneInfo;
            // Set through the same SetProperty pattern as the selected period.
            set => this.SetProperty(ref _selectedTimeZoneInfo, value, () => this.GetPropertyName(() => SelectedTimeZoneInfo), new { SelectedTimeZoneInfo });
        }

        #endregion
    
    }

}
