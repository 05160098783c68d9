/*
 * Shows the details of an open futures trade in a user control. The trade comes in through the
 * OpenFuturesTrade dependency property, whose changes go to
 * NotifyingUserControl.OnDependencyPropertyChanged. The dependency tree ties TradeBase to
 * OpenFuturesTrade, and the change links raise notices through RaisePropertyChanged. Currency and
 * entry state objects are created in the constructor.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using System.ComponentModel;
using System.Windows;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed partial class OpenFuturesTradeView2 : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged
    {
        private readonly PropertyChangedLinks _propertyChangedLinks;

        public static readonly DependencyProperty OpenFuturesTradeProperty =
            DependencyProperty.Register("OpenFuturesTrade", typeof(OpenFuturesTrade), typeof(OpenFuturesTradeView2), new FrameworkPropertyMetadata(NotifyingUserControl.OnDependencyPropertyChanged));

        public OpenFuturesTradeView2()
        {
            // Both state objects are assigned before InitializeComponent, so XAML bindings find
            // them when first evaluated. They are get-only, so they raise no change notice later.
            CurrencyState = new TradeCurrencyViewModel();
            UserInterfaceState = new TradeEntryState();
            // The links report changes through this control's RaisePropertyChanged.
            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            TradeViewCurrencyBinder.BindTradeBaseDetail(_propertyChangedLinks, this);
            InitializeComponent();
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree)
        {
            base.InitializePropertyDependencyTree(dependencyTree);
            // This records that TradeBase is derived from OpenFuturesTrade in the tree.
            this.AddPropertyDependency(dependencyTree, () => TradeBase, () => OpenFuturesTrade);
        }

        public OpenFuturesTrade OpenFuturesTrade
        {
            get { return (OpenFuturesTrade)GetValue(OpenFuturesTradeProperty); }
            set { SetValue(OpenFuturesTradeProperty, value); }
        }

        /// <summary>
        /// This returns the same object, typed as its base class, for code working through
        /// IFinalTradeBaseDetailViewControl.
        /// </summary>
        public TradeBase TradeBase => OpenFuturesTrade;
        public TradeCurrencyViewModel CurrencyState { get; }
        public TradeEntryState UserInterfaceState { get; }
    }
}
