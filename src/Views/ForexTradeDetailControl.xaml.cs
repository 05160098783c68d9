/*
 * User control that shows an open forex trade held in a dependency property. Its change
 * notifications pass through a PropertyChangedLinks instance into RaisePropertyChanged, and the
 * currency binder attaches to those links. The dependency tree marks TradeBase as depending on
 * OpenForexTrade, so one value backs both properties. Currency and entry state live in fixed
 * per-control objects exposed read-only.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public partial class ForexTradeDetailControl : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged
    {
        private readonly PropertyChangedLinks _links;
        readonly TradeEntryState _mViewState = new TradeEntryState();
        private readonly TradeCurrencyViewModel _mCurrencyState = new TradeCurrencyViewModel();
        public ForexTradeDetailControl()
        {
            // Every property name the links report is raised as this control's own property
            // change.
            _links = new PropertyChangedLinks(n =>
            {
                RaisePropertyChanged(n);
            });
            // The binder is attached before InitializeComponent, so the links are wired before the
            // XAML content loads.
            TradeViewCurrencyBinder.BindTradeBaseDetail(_links, this);
            InitializeComponent();
        }

         /// <summary>
         /// Value changes go to the shared OnDependencyPropertyChanged callback, which feeds the
         /// dependency tree.
         /// </summary>
         public static readonly DependencyProperty OpenForexTradeProperty = DependencyProperty.Register(
            "OpenForexTrade", typeof(OpenForexTrade), typeof(ForexTradeDetailControl), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree)
        {
            base.InitializePropertyDependencyTree(dependencyTree);

            AddPropertyDependency<TradeBase, OpenForexTrade>(dependencyTree, () => TradeBase, () => OpenForexTrade);
        }

        public OpenForexTrade OpenForexTrade
        {
            get { return (OpenForexTrade)GetValue(OpenForexTradeProperty); }
            set { SetValue(OpenForexTradeProperty, value); }
        }

        /// <summary>
        /// Returns the same object as OpenForexTrade, typed as its base, so it is null until a
        /// trade is set.
        /// </summary>
        public TradeBase TradeBase
        {
            get { return OpenForexTrade; }
        }

        public  TradeCurrencyViewModel CurrencyState
        {
            get { return _mCurrencyState; }
        }

        public  TradeEntryState UserInterfaceState
        {
            get { return _mViewState; }
        }
    }
}
