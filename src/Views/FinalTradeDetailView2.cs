/*
 * Detail view for a final trade that exposes an OpenTradeBase dependency property and republishes
 * it as TradeBase, together with per-view currency and entry state objects. The constructor
 * creates the state objects and a property-changed link set, lets TradeViewCurrencyBinder wire
 * links against this view, and only then loads the XAML. Changes to OpenTradeBase are routed to
 * OnDependencyPropertyChanged.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views {
    /// <summary>
    /// Interaction logic for FinalTradeDetailView2.xaml
    /// </summary>
    public sealed partial class FinalTradeDetailView2 : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged {
        #region MemberVariables
        /// <summary>
        /// Readonly fields, so each view keeps one link set and one instance of each state object
        /// for its whole lifetime.
        /// </summary>
        private readonly PropertyChangedLinks _propertyChangedLinks;
        private readonly TradeCurrencyViewModel _currencyState;
        private readonly TradeEntryState _userInterfaceState;
        #endregion MemberVariables
        
        #region DependencyProperties
        public OpenTradeBase OpenTradeBase {
            get { return (OpenTradeBase)GetValue(OpenTradeBaseProperty); }
            set { SetValue(OpenTradeBaseProperty, value); }
        }
        public static readonly DependencyProperty OpenTradeBaseProperty =
            DependencyProperty.Register("OpenTradeBase", typeof(OpenTradeBase), typeof(FinalTradeDetailView2), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        #endregion DependencyProperties

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree) {
            base.InitializePropertyDependencyTree(propertyDependencyTree);
            // TradeBase has no storage of its own and just returns OpenTradeBase, so it is
            // declared as depending on it and both names change together.
            AddPropertyDependency(propertyDependencyTree, () => TradeBase, () => OpenTradeBase);
        }

        #region Properties
        /// <summary>
        /// Returns OpenTradeBase typed as TradeBase; it is null whenever the dependency property is
        /// unset.
        /// </summary>
        public TradeBase TradeBase { get { return OpenTradeBase; } }
        #endregion Properties
        
        #region Constructors
        public FinalTradeDetailView2() {
            _currencyState = new TradeCurrencyViewModel();
            _userInterfaceState = new TradeEntryState();
            // Linked changes are passed to this view's RaisePropertyChanged.
            _propertyChangedLinks = new PortfolioManager.Util.PropertyChangedLinker.PropertyChangedLinks(RaisePropertyChanged);
            // Runs before InitializeComponent, so the links are in place before the markup is
            // loaded.
            TradeViewCurrencyBinder.BindTradeBaseDetail(_propertyChangedLinks, this);
            InitializeComponent();
        }
        #endregion Constructors
        
        #region Properties
        public TradeCurrencyViewModel CurrencyState { get { return _currencyState; } }
        public TradeEntryState UserInterfaceState { get { return _userInterfaceState; } }
        #endregion Properties
    }
}
