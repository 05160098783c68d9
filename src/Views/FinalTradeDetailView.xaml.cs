using System;
using System.Collections.Generic;
using System.Windows;

using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Views {
    /// <summary>
    /// Interaction logic for FinalTradeDetailView.xaml
    /// </summary>
    public sealed partial class FinalTradeDetailView : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged {
        private readonly PropertyChangedLinks propertyChangedLinks;
        /// <summary>
        /// OnDependencyPropertyChanged runs on every CloseTradeBase change, which lets the
        /// TradeBase dependency above fire.
        /// </summary>
        public static readonly DependencyProperty CloseTradeBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997559468), typeof(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase), typeof(FinalTradeDetailView), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        /// <summary>
        /// TradeBase
        /// </summary>
        public PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase TradeBase => CloseTradeBase;
        /// <summary>
        /// AddOwner shares the ticker list property with TickerLookUpEditor, so one value can flow
        /// to the editors inside this view under the same property.
        /// </summary>
        public static readonly DependencyProperty TickerBaseObjectsProperty = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(typeof(FinalTradeDetailView));
        /// <summary>
        /// TickerBaseObjects
        /// </summary>
        public IEnumerable<PortfolioManager.DatabaseModel.TickerBaseObject> TickerBaseObjects {
            get {
                return (IEnumerable<PortfolioManager.DatabaseModel.TickerBaseObject>)this.GetValue(TickerBaseObjectsProperty);
            }
            set {
                this.SetValue(TickerBaseObjectsProperty, value);
            }
        }
        /// <summary>
        /// This shares the account list property with AccountSelector in the same way as the ticker
        /// list.
        /// </summary>
        public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(FinalTradeDetailView));
        /// <summary>
        /// AccountObjects
        /// </summary>
        public IEnumerable<PortfolioManager.DatabaseModel.AccountObject> AccountObjects {
            get {
                return (IEnumerable<PortfolioManager.DatabaseModel.AccountObject>)this.GetValue(AccountObjectsProperty);
            }
            set {
                this.SetValue(AccountObjectsProperty, value);
            }
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree) {
            base.InitializePropertyDependencyTree(tree);
            // TradeBase only returns CloseTradeBase, so a change to CloseTradeBase must also be
            // reported as a change to TradeBase, or bindings on TradeBase go stale.
            this.AddPropertyDependency<PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase>(tree, () => TradeBase, () => CloseTradeBase);
        }
        public FinalTradeDetailView() {
            // Both state objects are built before InitializeComponent because the readonly fields
            // back getters that the XAML may bind to during loading.
            this.currencyState = new TradeCurrencyViewModel();
            this.userInterfaceState = new TradeEntryState();
            // The links forward change notices through RaisePropertyChanged; they must exist
            // before the binder registers on them on the next line.
            this.propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            // Binding runs before InitializeComponent so that change notices raised while the XAML
            // is loaded are already forwarded.
            TradeViewCurrencyBinder.BindTradeBaseDetail(this.propertyChangedLinks, this);
            InitializeComponent();
        }
        public PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase CloseTradeBase {
            get {
                return (PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase)this.GetValue(CloseTradeBaseProperty);
            }
            set {
                this.SetValue(CloseTradeBaseProperty, value);
            }
        }
        readonly TradeCurrencyViewModel currencyState;
        public TradeCurrencyViewModel CurrencyState {
            get {
                return currencyState;
            }
        }
        readonly TradeEntryState userInterfaceState;
        /// <summary>
        /// UserInterfaceState
        /// </summary>
        public TradeEntryState UserInterfaceState {
            get {
                return userInterfaceState;
            }
        }
    }
}
