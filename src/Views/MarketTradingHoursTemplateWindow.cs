/*
 * A window for editing a market trading-hours template and its list of periods. The constructor
 * first builds a period session provider for the selected template, a change-log writer over that
 * provider's period repository, and the template's time zone. Only after that does it link
 * property notifications and load the XAML. The add, edit, delete and split buttons all act on
 * periods through that one provider. OK validates the template and commits the window's unit of
 * work before closing, while Cancel closes without committing.
 */
using DevExpress.Xpf.LayoutControl;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.MarketTradingHoursTemplate.Common;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;

namespace Views {
    /// <summary>
    /// Interaction logic for MarketTradingHoursTemplateWindow.xaml
    /// </summary>
    [ViewName("EditMarketTradingHoursTemplate")]
    public sealed partial class MarketTradingHoursTemplateWindow : SessionWindowBase, IMarketTradingHoursTemplateWindow {
        #region Private Fields

        /// <summary>
        /// Created with RaisePropertyChanged so that linked changes raise this window's
        /// notifications; BindTimeZone needs it to exist first.
        /// </summary>
        private readonly PropertyChangedLinks PropertyChangedLinks;
        private readonly IModelObjectSource<MarketTradingHoursTemplateObject> TemplateSource;
        /// <summary>
        /// Built on the same unit-of-work provider as the base window and scoped to the selected
        /// template; every period read and change in this window goes through it.
        /// </summary>
        private readonly SessionProvider PeriodSessionProvider;
        private readonly ChangeLogWriter<MarketTradingHoursTemplateObject> ChangeLog;
        private MarketTradingHoursPeriodObject FselectedMarketTradingHoursPeriodObject;
        private TimeZoneInfo FselectedTimeZoneInfo;

        #endregion

        #region Public Constructor

        public MarketTradingHoursTemplateWindow(ViewContext2 viewContext, IModelObjectSource<MarketTradingHoursTemplateObject> databaseModelObject) : base(viewContext, databaseModelObject.GetUnitOfWorkProvider()) {
            TemplateSource = databaseModelObject;
            PeriodSessionProvider = new SessionProvider(databaseModelObject.GetUnitOfWorkProvider(), false, databaseModelObject.SelectedItem());
            ChangeLog = TemplateMarketHoursController.CreateChangeLogWriter(Session.UserObject, databaseModelObject, databaseModelObject.SelectedItem(), PeriodSessionProvider.GetPeriodRepository());
            // FindSystemTimeZoneById throws if the stored ID is null or not found on this machine,
            // so the window cannot be built for such a template.
            SelectedTimeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(databaseModelObject.SelectedItem().TimeZoneID);
            PropertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            // Must run after the links object exists on the line above, because it receives that
            // object.
            MarketHoursPeriodSplitter.BindTimeZone(PropertyChangedLinks, this);
            // Runs last because the property getters read TemplateSource and
            // PeriodSessionProvider, which are only set on the lines above.
            InitializeComponent();
        }
        #endregion

        #region MarketTradingHoursTemplateObject

        public MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject {
            // Reads the source's selected item on every call instead of keeping a copy.
            get { return TemplateSource.SelectedItem(); }
        }

        #endregion

        #region MarketTradingHoursPeriodObjectCollection Property

        public SortableBindingList<MarketTradingHoursPeriodObject> MarketTradingHoursPeriodObjects {
            // Returns the repository's own collection, so a DeleteItem on that repository also
            // changes this list.
            get { return PeriodSessionProvider.GetPeriodRepository().DatabaseModelObjectCollection; }
        }

        #endregion

        #region SelectedMarketTradingHoursPeriodObject Property
        public MarketTradingHoursPeriodObject SelectedMarketTradingHoursPeriodObject {
            get { return FselectedMarketTradingHoursPeriodObject; }
            set { this.SetProperty(ref FselectedMarketTradingHoursPeriodObject, value, () => this.GetPropertyName(() => SelectedMarketTradingHoursPeriodObject), new { SelectedMarketTradingHoursPeriodObject }); }
        }
        #endregion

        #region SelectedTimeZoneInfo Property
        public TimeZoneInfo SelectedTimeZoneInfo {
            get { return FselectedTimeZoneInfo; }
            set { this.SetProperty(ref FselectedTimeZoneInfo, value, () => this.GetPropertyName(() => SelectedTimeZoneInfo), new { SelectedTimeZoneInfo }); }
        }
        #endregion

        #region Event Handlers
        private void btnAddMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            // The provider supplies the holder for the new period, and the dialog is shown as
            // owned by this window.
            IModelHolder<MarketTradingHoursPeriodObject> NewPeriod = PeriodSessionProvider.GetPeriodObjectSet();
            DialogHelper.ShowOwnedDialog(() => new MarketTradingHoursPeriodWindow(PortfolioManagerState, NewPeriod), this);
        }

        private void btnEditMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            // Opens the editor only when the selected period passes the shared check, and hands it
            // a nested collection built around that period.
            if (ValidationHelpers.ValidateMarketTradingHoursPeriod(this, this.SelectedMarketTradingHoursPeriodObject)) {
                IModelCollection<MarketTradingHoursPeriodObject, MarketTradingHoursPeriodObject> EditedPeriod = PeriodSessionProvider.GetNestedPeriodCollection(this.SelectedMarketTradingHoursPeriodObject);
                DialogHelper.ShowOwnedDialog(() => new EditMarketTradingHoursPeriod(PortfolioManagerState, EditedPeriod), this);
            }
        }

        private void btnDeleteMarketTradingHoursPeriodObjectButton_Click(object sender, RoutedEventArgs e) {
            // Because of the short-circuit, the yes/no question is asked only after the selection
            // check passes, and the item is deleted only when both return true.
            if (ValidationHelpers.ValidateMarketTradingHoursPeriod(this, this.SelectedMarketTradingHoursPeriodObject) && ValidationHelpers.ConfirmYesNo(this)) {
                PeriodSessionProvider.GetPeriodRepository().DeleteItem(SelectedMarketTradingHoursPeriodObject);
            }
        }

        private void btnApplySelectionButton_Click(object sender, RoutedEventArgs e) {
            // Splitting by day uses the same selection check as edit and delete. The split goes
            // through the same PeriodSessionProvider as the other period changes.
            if (ValidationHelpers.ValidateMarketTradingHoursPeriod(this, this.SelectedMarketTradingHoursPeriodObject)) {
                MarketHoursPeriodSplitter.SplitPeriodsByDay(this.SelectedMarketTradingHoursPeriodObject, PeriodSessionProvider);
            }
        }

        private void OkButtonPressed(object sender, RoutedEventArgs e) {
            // Validates the template that is currently selected, not any period.
            var validator = new MarketTradingHoursTemplateObjectValidator(this.MarketTradingHoursTemplateObject, true);
            // The commit and close happen only when there are no errors; otherwise the window
            // stays open and shows them.
            if (!validator.Errors.HasErrors) {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            } else {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private void CancelButtonPressed(object sender, RoutedEventArgs e) {
            // Closes without calling CommitChanges.
            Close();
        }
        #endregion

    }
}
