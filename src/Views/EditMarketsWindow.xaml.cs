using PortfolioManager.DatabaseModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Views
{
    /// <summary>
    /// Interaction logic for EditMarketsWindow.xaml
    /// </summary>
    [ViewName("Markets")]
    public sealed partial class MarketsWindow : SessionWindowBase
    {
        #region Variables

        /// <summary>
        /// The backing field for <see cref="SelectedMarketObject"/>.
        /// </summary>
        MarketObject selectedMarketObject;

        #endregion


        #region Properties

        /// <summary>
        /// Gets a collection of all markets in the database.
        /// </summary>
        public SortableBindingList<MarketObject> MarketObjects { get { return Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection; } }


        /// <summary>
        /// Gets or sets the currently selected market.
        /// </summary>
        public MarketObject SelectedMarketObject
        {
            get { return this.selectedMarketObject; }
            // The holder is built from the getter before the field changes, so it wraps the
            // previously selected market, not the new value.
            set { this.SetProperty(ref this.selectedMarketObject, value, this.SelectedMarketObjectPropertyName, new ValueHolder<MarketObject>(this.SelectedMarketObject)); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketsWindow"/>-class.
        /// </summary>
        public MarketsWindow(ViewContext2 state) : base(state, true)
        {
            this.InitializeComponent();
        }

        #endregion


        #region Functions

        /// <summary>
        /// Gets user input for a new market and adds it to the database.
        /// </summary>
        private void AddMarketButton_Click(object sender, RoutedEventArgs e)
        {
            // Created before the dialog opens so the add window fills this source rather than the
            // cache directly.
            IModelHolder<MarketObject> marketSource = Session.GetMarketObjectCache().GetMarketObjectSet();

            // The dialog is owned by this window; the commit below runs only after it closes,
            // whatever the user chose there.
            DialogHelper.ShowOwnedDialog(() => new MarketObjectWindow(this.PortfolioManagerState, marketSource), this);
            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        }

        /// <summary>
        /// Removes the selected market from the database.
        /// </summary>
        private void DeleteMarketButton_Click(object sender, RoutedEventArgs e)
        {
            // Evaluation short-circuits: the validation check runs first, so the deletion flag is
            // only read for a market that passed it, and the user is asked to confirm last.
            if (ValidationHelpers.ValidateMarket(this, this.SelectedMarketObject) &&
                !this.SelectedMarketObject.MarkedForDeletion &&
                ValidationHelpers.ConfirmYesNo(this))
            {
                MarketObjectCache.CreateChangeLogWriter(Session.UserObject, Session.GetMarketObjectCache().GetAllMarkets());
                // Deletion is only marked within the unit of work; nothing is removed until the
                // commit on the next line.
                Session.GetMarketObjectCache().MarkForDeletion(Session.GetSessionProvider(), this.SelectedMarketObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        /// <summary>
        /// Shows an editor for the selected market.
        /// </summary>
        private void EditMarketButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateMarket(this, this.SelectedMarketObject) &&
                !this.SelectedMarketObject.MarkedForDeletion)
            {
                // The editor is created through a factory so the lookup for the current selection
                // is built only when the dialog opens.
                DialogHelper.ShowOwnedDialog(this.CreateEditWindow, this);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        /// <summary>
        /// Makes the selected market the default market of the current user.
        /// </summary>
        private void SetDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // The default flag check keeps the unit of work from committing a change that would
            // make no difference.
            if (ValidationHelpers.ValidateMarket(this, this.SelectedMarketObject) &&
                !this.SelectedMarketObject.MarkedForDeletion &&
                !this.SelectedMarketObject.IsDefaultForCurrentUser)
            {
                UserManager.SetDefaultMarket(Session.UserObject, this.SelectedMarketObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        /// <summary>
        /// Clears the selected market as the default market of the current user.
        /// </summary>
        private void ClearDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the set handler: clearing applies only when the selected market is currently
            // the user's default.
            if (ValidationHelpers.ValidateMarket(this, this.SelectedMarketObject) &&
                !this.SelectedMarketObject.MarkedForDeletion &&
                this.SelectedMarketObject.IsDefaultForCurrentUser)
            {
                UserManager.ClearDefaultMarket(Session.UserObject, this.SelectedMarketObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        /// <summary>
        /// Shows the list of trading-hours templates the market editors pick from.
        /// </summary>
        private void TradingHoursTemplatesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new MarketTradingHoursTemplateObjectView_Design(this.PortfolioManagerState), this);
        }

        /// <summary>
        /// Creates a <see cref="MarketEditor"/> for the selected market.
        /// </summary>
        private System.Windows.Window CreateEditWindow()
        {
            // Wraps the selected market in a lookup from the cache rather than passing the object
            // itself to the editor.
            return new MarketEditor(this.PortfolioManagerState, Session.GetMarketObjectCache().GetNestedMarketCollection(this.SelectedMarketObject));
        }

        /// <summary>
        /// Gets the name of the <see cref="SelectedMarketObject"/> property.
        /// </summary>
        private string SelectedMarketObjectPropertyName()
        {
            // Resolved from an expression so the name stays correct if the property is renamed.
            return this.GetPropertyName(() => this.SelectedMarketObject);
        }

        #endregion
    }
}
