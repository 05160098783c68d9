/*
 * WPF control for editing an OpenShareMarginTrade, with lookup collections for tickers, accounts,
 * trade groups and brokerage formulas. The constructor creates the currency and entry state
 * objects and wires a PropertyChangedLinks set through TradeViewCurrencyBinder before loading the
 * markup. The trade itself is also exposed as TradeBase for the IFinalTradeBaseDetailViewControl
 * contract.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed partial class OpenShareMarginTradeView3 : NotifyingUserControl, IFinalTradeBaseDetailViewControl
    {
        private readonly PropertyChangedLinks _propertyChangedLinks;

        public OpenShareMarginTradeView3()
        {
            // These get-only state objects must be assigned here, before the binder call and
            // InitializeComponent, so they already exist when either uses this control.
            CurrencyState = new TradeCurrencyViewModel();
            UserInterfaceState = new TradeEntryState();

            // RaisePropertyChanged is handed in so linked changes can be raised as this control's
            // own notifications.
            _propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            TradeViewCurrencyBinder.BindTradeBaseDetail(_propertyChangedLinks, this);
            InitializeComponent();
        }

        /// <summary>
        /// OnDependencyPropertyChanged comes from the base control and runs whenever a new trade
        /// object is set.
        /// </summary>
        public static readonly DependencyProperty OpenShareMarginTradeProperty = DependencyProperty.Register(nameof(OpenShareMarginTrade), typeof(OpenShareMarginTrade), typeof(OpenShareMarginTradeView3), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        /// <summary>
        /// AddOwner reuses the child controls' property identifiers instead of registering new
        /// ones.
        /// </summary>
        public static readonly DependencyProperty TickerBaseObjectsProperty = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(typeof(OpenShareMarginTradeView3));
        public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(OpenShareMarginTradeView3));
        public static readonly DependencyProperty TradeGroupObjectsProperty = TradeGroupSelector2.TradeGroupObjectsProperty.AddOwner(typeof(OpenShareMarginTradeView3));
        public static readonly DependencyProperty BrokerageFormulaObjectsProperty = BrokerageFormulaControl.BrokerageFormulaObjectsProperty.AddOwner(typeof(OpenShareMarginTradeView3));

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
        {
            base.InitializePropertyDependencyTree(tree);
            // TradeBase has no storage of its own and just returns OpenShareMarginTrade, so the
            // tree ties its notifications to that property. Base entries are added first.
            AddPropertyDependency(tree, () => TradeBase, () => OpenShareMarginTrade);
        }

        public OpenShareMarginTrade OpenShareMarginTrade
        {
            get { return (OpenShareMarginTrade)GetValue(OpenShareMarginTradeProperty); }
            set { SetValue(OpenShareMarginTradeProperty, value); }
        }
        public TradeBase TradeBase => OpenShareMarginTrade;

        public IEnumerable<TickerBaseObject> TickerBaseObjects
        {
            get { return (IEnumerable<TickerBaseObject>)GetValue(TickerBaseObjectsProperty); }
            set { SetValue(TickerBaseObjectsProperty, value); }
        }

        public IEnumerable<AccountObject> AccountObjects
        {
            get { return (IEnumerable<AccountObject>)GetValue(AccountObjectsProperty); }
            set { SetValue(AccountObjectsProperty, value); }
        }

        /// <summary>
        /// The getter casts to List&lt;TradeGroupObject&gt;, so the value set here must be that
        /// exact list type, not just any enumerable.
        /// </summary>
        public List<TradeGroupObject> TradeGroupObjects
        {
            get { return (List<TradeGroupObject>)GetValue(TradeGroupObjectsProperty); }
            set { SetValue(TradeGroupObjectsProperty, value); }
        }

        public IEnumerable<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            get { return (IEnumerable<BrokerageFormulaObject>)GetValue(BrokerageFormulaObjectsProperty); }
            set { SetValue(BrokerageFormulaObjectsProperty, value); }
        }

        public TradeCurrencyViewModel CurrencyState { get; }
        public TradeEntryState UserInterfaceState { get; }
    }
}
