/*
 * Market object picker control. It takes its candidate list, its selection and the visibility of
 * its action button from dependency properties that bindings supply. When ActionRequested is
 * raised, the control is disabled while the handlers run synchronously and is enabled again
 * afterwards, so the user cannot trigger it twice during one action.
 */
namespace Views {
    public partial class MarketObjectPicker : NotifyingUserControl {
        public MarketObjectPicker() {
            InitializeComponent();
        }
        public static readonly System.Windows.DependencyProperty MarketObjectsProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997506128), typeof(System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.MarketObject>), typeof(MarketObjectPicker));
        /// <summary>
        /// Two-way by default, so a plain binding to SelectedMarketObject pushes the user's choice
        /// back to the source without Mode=TwoWay.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SelectedMarketObjectProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997532523), typeof(PortfolioManager.DatabaseModel.MarketObject), typeof(MarketObjectPicker), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Defaults to false, so the action button stays hidden unless a binding or setter turns it
        /// on.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsButtonVisibleProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997531925), typeof(bool), typeof(MarketObjectPicker), new System.Windows.PropertyMetadata(false));
        public System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.MarketObject> MarketObjects {
            get {
                return (System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.MarketObject>)GetValue(MarketObjectsProperty);
            }
            set {
                SetValue(MarketObjectsProperty, value);
            }
        }
        public PortfolioManager.DatabaseModel.MarketObject SelectedMarketObject {
            get {
                return (PortfolioManager.DatabaseModel.MarketObject)GetValue(SelectedMarketObjectProperty);
            }
            set {
                SetValue(SelectedMarketObjectProperty, value);
            }
        }
        public bool IsButtonVisible {
            get {
                return (bool)GetValue(IsButtonVisibleProperty);
            }
            set {
                SetValue(IsButtonVisibleProperty, value);
            }
        }
        public event System.Windows.RoutedEventHandler ActionRequested;
        protected virtual void RaiseActionRequested(object sender, System.Windows.RoutedEventArgs e) {
            // The delegate is copied first so the null check and the call use the same subscriber
            // list, even if it changes in between.
            System.Windows.RoutedEventHandler handler = ActionRequested;
            // With no subscribers nothing happens, and IsEnabled is left as it was.
            if (handler != null) {
                DisableInput(sender, e);
                handler(sender, e);
                EnableInput(sender, e);
            }
        }
        /// <summary>
        /// Virtual, so subclasses can narrow what is locked while handlers run instead of disabling
        /// the whole control.
        /// </summary>
        protected virtual void DisableInput(object sender, System.Windows.RoutedEventArgs e) {
            IsEnabled = false;
        }
        protected virtual void EnableInput(object sender, System.Windows.RoutedEventArgs e) {
            IsEnabled = true;
        }
    }
}
