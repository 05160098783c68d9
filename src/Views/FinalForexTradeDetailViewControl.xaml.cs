/*
 * Detail view for an open forex trade: the trade is held in a dependency property and also exposed
 * to shared code as TradeBase. The constructor creates the currency and entry-state view models
 * and a PropertyChangedLinks that raises this control's PropertyChanged. It hands these to
 * TradeViewCurrencyBinder, and only then does InitializeComponent load the XAML.
 * InitializePropertyDependencyTree adds TradeBase as dependent on OpenForexTrade after the base
 * entries. The lookup lists for tickers, accounts, trade groups and brokerage formulas reuse
 * dependency properties registered by the editor controls, through AddOwner.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Views
{
    public sealed partial class OpenForexTradeDetailView : NotifyingUserControl,
        IFinalTradeBaseDetailViewControl, INotifyPropertyChanged
    {
        private readonly PropertyChangedLinks propertyChangedLinks;

        private readonly TradeCurrencyViewModel currencyState;
        public TradeCurrencyViewModel CurrencyState => currencyState;

        private readonly TradeEntryState userInterfaceState;
        public TradeEntryState UserInterfaceState => userInterfaceState;

        public OpenForexTradeDetailView()
        {
            currencyState = new TradeCurrencyViewModel();
            userInterfaceState = new TradeEntryState();

            // Each property name the links report is raised as this control's PropertyChanged.
            propertyChangedLinks = new PropertyChangedLinks(x => RaisePropertyChanged(x));

            // The binder receives the links and this control before InitializeComponent loads the
            // XAML.
            TradeViewCurrencyBinder.BindTradeBaseDetail(propertyChangedLinks, this);

            InitializeComponent();
        }

        /// <summary>
        /// Every value change of the trade is routed to OnDependencyPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty OpenForexTradeProperty
            = DependencyProperty.Register(
                nameof(OpenForexTrade),
                typeof(OpenForexTrade),
                typeof(OpenForexTradeDetailView),
                new FrameworkPropertyMetadata(OnDependencyPropertyChanged));

        public override void InitializePropertyDependencyTree(
            PropertyDependencyTree<string, string> propertyChangedLinks)
        {
            // The base entries are added first, then the entry tying TradeBase to OpenForexTrade.
            base.InitializePropertyDependencyTree(propertyChangedLinks);

            this.AddPropertyDependency(
                propertyChangedLinks,
                () => TradeBase,
                () => OpenForexTrade);
        }

        public OpenForexTrade OpenForexTrade
        {
            get => (OpenForexTrade)GetValue(OpenForexTradeProperty);
            set => SetValue(OpenForexTradeProperty, value);
        }

        /// <summary>
        /// TradeBase is a read-only alias of OpenForexTrade, so it is null whenever no trade is
        /// set.
        /// </summary>
        public TradeBase TradeBase => OpenForexTrade;

        /// <summary>
        /// AddOwner reuses the editor's registered property, so this control and TickerLookUpEditor
        /// share one property identity and its default metadata.
        /// </summary>
        public static readonly DependencyProperty TickerBaseObjectsProperty
            = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(
                typeof(OpenForexTradeDetailView));
        public IEnumerable<TickerBaseObject> TickerBaseObjects
        {
            get => (IEnumerable<TickerBaseObject>)GetValue(TickerBaseObjectsProperty);
            set => SetValue(TickerBaseObjectsProperty, value);
        }

        public static readonly DependencyProperty AccountObjectsProperty
            = AccountSelector.AccountObjectsProperty.AddOwner(
                typeof(OpenForexTradeDetailView));
        public IEnumerable<AccountObject> AccountObjects
        {
            get => (IEnumerable<AccountObject>)GetValue(AccountObjectsProperty);
            set => SetValue(AccountObjectsProperty, value);
        }

        /// <summary>
        /// The property is shared with the selector, but here its value is read as
        /// List; a value of another type fails the cast in the getter.
        /// </summary>
        public static readonly DependencyProperty TradeGroupObjectsProperty
            = TradeGroupSelector2.TradeGroupObjectsProperty.AddOwner(
                typeof(OpenForexTradeDetailView));
        public List<TradeGroupObject> TradeGroupObjects
        {
            get => (List<TradeGroupObject>)GetValue(TradeGroupObjectsProperty);
            set => SetValue(TradeGroupObjectsProperty, value);
        }

        /// <summary>
        /// Same AddOwner pattern as the other lists, here for brokerage formulas; the getter casts
        /// to IEnumerable, so any sequence type is accepted.
        /// </summary>
        public static readonly DependencyProperty BrokerageFormulaObjectsProperty
            = BrokerageFormulaControl.BrokerageFormulaObjectsProperty.AddOwner(
                typeof(OpenForexTradeDetailView));
        public IEnumerable<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            get => (IEnumerable<BrokerageFormulaObject>)GetValue(BrokerageFormulaObjectsProperty);
            set => SetValue(BrokerageFormulaObjectsProperty, value);
        }
    }
}
