/*
 * A WPF user control that shows the details of an OpenShareMarginTrade, held in a dependency
 * property and also exposed as the TradeBase that IFinalTradeBaseDetailViewControl callers use.
 * The constructor creates the currency and entry-state view models, links property-change
 * notifications through TradeViewCurrencyBinder, and only then loads the XAML.
 */
using System.Windows;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed partial class OpenShareMarginTradeView2 : NotifyingUserControl, IFinalTradeBaseDetailViewControl
    {
        private readonly PropertyChangedLinks _dependenciesTree;

        public OpenShareMarginTradeView2()
        {
            CurrencyState = new TradeCurrencyViewModel();
            UserInterfaceState = new TradeEntryState();

            // Change names pass to RaisePropertyChanged; this is set up before
            // InitializeComponent, so XAML bindings find CurrencyState and UserInterfaceState
            // already populated.
            _dependenciesTree = new PropertyChangedLinks(name => RaisePropertyChanged(name));
            TradeViewCurrencyBinder.BindTradeBaseDetail(_dependenciesTree, this);

            InitializeComponent();
        }

        #region DependencyProperty

        public static readonly DependencyProperty OpenShareMarginTradeProperty = DependencyProperty.Register("OpenShareMarginTrade", typeof(OpenShareMarginTrade), typeof(OpenShareMarginTradeView2),
            new FrameworkPropertyMetadata(OnDependencyPropertyChanged));

        public OpenShareMarginTrade OpenShareMarginTrade
        {
            get { return (OpenShareMarginTrade) GetValue(OpenShareMarginTradeProperty); }
            set { SetValue(OpenShareMarginTradeProperty, value); }
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTreeHelper)
        {
            base.InitializePropertyDependencyTree(dependencyTreeHelper);
            // Declares TradeBase as derived from OpenShareMarginTrade, so a change to the trade
            // can also be announced for TradeBase.
            this.AddPropertyDependency(dependencyTreeHelper, () => TradeBase, () => OpenShareMarginTrade);
        }

        #endregion

        public TradeBase TradeBase
        {
            // Returns the same object as OpenShareMarginTrade viewed as TradeBase, or null when no
            // trade is set.
            get { return OpenShareMarginTrade;}
        }

        public TradeCurrencyViewModel CurrencyState { get; }

        public TradeEntryState UserInterfaceState { get; }
    }
}
