using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using System.ComponentModel;
using System.Windows;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed partial class OpenFuturesTradeView2 : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged
    {
        private readonly PropertyChangedLinks _contract;

        public static readonly DependencyProperty OpenFuturesTradeProperty =
            DependencyProperty.Register("OpenFuturesTrade", typeof(OpenFuturesTrade), typeof(OpenFuturesTradeView2), new FrameworkPropertyMetadata(NotifyingUserControl.OnDependencyPropertyChanged));

        public OpenFuturesTradeView2()
        {
            CurrencyState = new TradeCurrencyViewModel();
            UserInterfaceState = new TradeEntryState();
            // The links call RaisePropertyChanged. They must exist before the binder wires the
            // currency state and before InitializeComponent runs the bindings.
            _contract = new PropertyChangedLinks(RaisePropertyChanged);
            TradeViewCurrencyBinder.BindTradeBaseDetail(_contract, this);
            InitializeComponent();
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> registry)
        {
            base.InitializePropertyDependencyTree(registry);
            // A change to OpenFuturesTrade also raises a change for TradeBase, because TradeBase
            // only returns it.
            this.AddPropertyDependency(registry, () => TradeBase, () => OpenFuturesTrade);
        }

        public OpenFuturesTrade OpenFuturesTrade
        {
            get { return (OpenFuturesTrade)GetValue(OpenFuturesTradeProperty); }
            set { SetValue(OpenFuturesTradeProperty, value); }
        }

        public TradeBase TradeBase => OpenFuturesTrade;
        public TradeCurrencyViewModel CurrencyState { get; }
        public TradeEntryState UserInterfaceState { get; }
    }
}
