/*
 * WPF control for editing one open futures trade, which it holds in a dependency property. It also
 * takes on the ticker, account, trade-group and brokerage-formula lookup properties of the child
 * editor controls, so those lists can be bound through this view. The constructor ties a
 * PropertyChangedLinks object to the control's own change notification and hands it to
 * TradeViewCurrencyBinder before the XAML loads. TradeBase exposes the same trade under the
 * general type, and the dependency tree records it as depending on OpenFuturesTrade.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using System.Windows;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
	/// <summary>
	/// Interaction logic for OpenFuturesTradeView.xaml
	/// </summary>
	public sealed partial class OpenFuturesTradeView : NotifyingUserControl, IFinalTradeBaseDetailViewControl
	{
		private readonly PropertyChangedLinks __propertyChangedLinks;
		/// <summary>
		/// Created once per view and never replaced, so XAML bindings to CurrencyState keep
		/// pointing at the same object for the control's lifetime.
		/// </summary>
		private readonly TradeCurrencyViewModel currencyState = new TradeCurrencyViewModel();
		private readonly TradeEntryState userInterfaceState = new TradeEntryState();

		#region Dependency Property
		public static readonly DependencyProperty OpenFuturesTradeProperty = DependencyProperty.Register(nameof(OpenFuturesTrade), typeof(OpenFuturesTrade), typeof(OpenFuturesTradeView), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
		/// <summary>
		/// AddOwner reuses the property registered by TickerLookUpEditor instead of registering a
		/// new one, so this control and that editor share one property identifier and its metadata.
		/// </summary>
		public static readonly DependencyProperty TickerBaseObjectsProperty = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(typeof(OpenFuturesTradeView));
		public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(OpenFuturesTradeView));
		public static readonly DependencyProperty TradeGroupObjectsProperty = TradeGroupSelector2.TradeGroupObjectsProperty.AddOwner(typeof(OpenFuturesTradeView));
		public static readonly DependencyProperty BrokerageFormulaObjectsProperty = BrokerageFormulaControl.BrokerageFormulaObjectsProperty.AddOwner(typeof(OpenFuturesTradeView));

		public OpenFuturesTradeView()
		{
			// Order matters here: the links object must exist before the binder receives it, and
			// both steps run before InitializeComponent so they are in place before the XAML is
			// loaded.
			__propertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);
			TradeViewCurrencyBinder.BindTradeBaseDetail(__propertyChangedLinks, this);

			this.InitializeComponent();
		}

		public OpenFuturesTrade OpenFuturesTrade
		{
			get { return (OpenFuturesTrade)GetValue(OpenFuturesTradeProperty); }
			set { SetValue(OpenFuturesTradeProperty, value); }
		}

		public TradeBase TradeBase
		{
			// Returns null while no trade is set. It has no backing property of its own, so its
			// link to trade changes comes from the dependency added in
			// InitializePropertyDependencyTree.
			get { return OpenFuturesTrade; }
		}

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

		public List<TradeGroupObject> TradeGroupObjects
		{
			// The cast is to List, so storing any other collection type in this property throws
			// InvalidCastException when read here, while null passes through.
			get { return (List<TradeGroupObject>)GetValue(TradeGroupObjectsProperty); }
			set { SetValue(TradeGroupObjectsProperty, value); }
		}

		public IEnumerable<BrokerageFormulaObject> BrokerageFormulaObjects
		{
			get { return (IEnumerable<BrokerageFormulaObject>)GetValue(BrokerageFormulaObjectsProperty); }
			set { SetValue(BrokerageFormulaObjectsProperty, value); }
		}

		public TradeCurrencyViewModel CurrencyState
		{
			get { return currencyState; }
		}

		public TradeEntryState UserInterfaceState
		{
			get { return userInterfaceState; }
		}

		public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyDictionary)
		{
			base.InitializePropertyDependencyTree(dependencyDictionary);

			this.AddPropertyDependency(dependencyDictionary, () => TradeBase, () => OpenFuturesTrade);
		}
		#endregion
	}
}
