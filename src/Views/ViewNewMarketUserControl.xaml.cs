/*
 * Backs a window that creates a new market object through a repository, lets the user edit it, and
 * saves it only when validation passes. A property-changed link keeps the currency selector's
 * enabled state in step with the market type. The currency and trading-hours template lists are
 * read from the session each time they are fetched.
 */
namespace Views
{
    using System.Windows;

    using PortfolioManager.DatabaseModel;
    using PortfolioManager.Util.PropertyChangedLinker;
    using PortfolioManager.Validation.Validator.DatabaseModel;

    /// <summary>
    ///     MarketObjectWindow.xaml 的交互逻辑
    /// </summary>
    [ViewName("NewMarket")]
    public sealed partial class MarketObjectWindow : SessionWindowBase
    {
        private readonly PropertyChangedLinks propertyChangedLinker;

        private readonly IObjectRepository<MarketObject> repository;

        private readonly MarketObject marketObject;

        private readonly ChangeLogWriter<MarketObject> changeLogWriter;

        public MarketObjectWindow(ViewContext2 context, IObjectRepository<MarketObject> collection) : base(context, collection.GetUnitOfWorkProvider())
        {
            this.repository = collection;
            // The new market is created when the window is built, before the user confirms
            // anything.
            this.marketObject = collection.CreateObject<MarketObject>();
            this.changeLogWriter = MarketObjectCache.CreateChangeLogWriter(Session.UserObject, collection);
            this.propertyChangedLinker = new PropertyChangedLinks(o => this.RaisePropertyChanged(o));
            // When the market's MarketType changes, a change notification for
            // IsSelectCurrencyObjectEnabled is raised, so controls bound to it query it again.
            this.propertyChangedLinker.WatchShallow(this.MarketObject, o => o.MarketType, () => this.IsSelectCurrencyObjectEnabled);
            this.InitializeComponent();
        }

        public SortableBindingList<CurrencyObject> CurrencyObjects
        {
            get
            {
                // This is read from the session on each get; no copy is kept here.
                return Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;
            }
        }

        public SortableBindingList<MarketTradingHoursTemplateObject> MarketTradingHoursTemplateObjects
        {
            get
            {
                return Session.GetTemplateMarketHoursController().GetTemplates().DatabaseModelObjectCollection;
            }
        }

        public MarketObject MarketObject
        {
            get
            {
                return this.marketObject;
            }
        }

        public bool IsSelectCurrencyObjectEnabled
        {
            get
            {
                // For example, an Ordinary market enables currency selection and any other market
                // type disables it.
                return this.MarketObject.MarketType == MarketType.Ordinary;
            }
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            var validator = new MarketObjectValidator(this.MarketObject, true);
            if (validator.Errors.HasErrors)
            {
                // On errors the window stays open with nothing committed, so the user can correct
                // the fields.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
            else
            {
                // The save runs before Close so the new market is saved while the session is still
                // in use; cancelling closes without saving.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
