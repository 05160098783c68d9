/*
 * WPF control for editing a general open trade, which sits in the OpenTradeBase dependency
 * property. The lookup collections for tickers, accounts, trade groups and brokerage formulas are
 * taken on from the child editor controls so they can be bound through this view. A
 * PropertyChangedLinks object tied to RaisePropertyChanged is built first and passed to
 * TradeViewCurrencyBinder, and then InitializeComponent loads the XAML. The read-only TradeBase
 * property returns the same object, and InitializePropertyDependencyTree registers it as depending
 * on OpenTradeBase.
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
	/// Interaction logic for OpenTradeBaseView.xaml
	/// </summary>
	public sealed partial class OpenTradeBaseView : NotifyingUserControl, IFinalTradeBaseDetailViewControl
	{
		private readonly PropertyChangedLinks __propertyChangedLinks;
		private readonly TradeCurrencyViewModel currencyState = new TradeCurrencyViewModel();
		/// <summary>
		/// Like currencyState, this is created once and exposed only through a getter, so bindings
		/// to UserInterfaceState never see the instance swapped out.
		/// </summary>
		private readonly TradeEntryState userInterfaceState = new TradeEntryState();

		#region Dependency Property
		/// <summary>
		/// Registered with no default value, so OpenTradeBase, and TradeBase with it, are null
		/// until a trade is assigned. Changes go through the shared OnDependencyPropertyChanged
		/// callback.
		/// </summary>
		public static readonly DependencyProperty OpenTradeBaseProperty = DependencyProperty.Register(nameof(OpenTradeBase), typeof(OpenTradeBase), typeof(OpenTradeBaseView), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
		public static readonly DependencyProperty TickerBaseObjectsProperty = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(typeof(OpenTradeBaseView));
		public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(OpenTradeBaseView));
		/// <summary>
		/// The trade-group list is typed as List rather than IEnumerable, so
		/// the getter cast fails for any other collection type.
		/// </summary>
		public static readonly DependencyProperty TradeGroupObjectsProperty = TradeGroupSelector2.TradeGroupObjectsProperty.AddOwner(typeof(OpenTradeBaseView));
		/// <summary>
		/// Added from BrokerageFormulaControl rather than registered anew, so both types share one
		/// property identifier and its default metadata.
		/// </summary>
		public static readonly DependencyProperty BrokerageFormulaObjectsProperty = BrokerageFormulaControl.BrokerageFormulaObjectsProperty.AddOwner(typeof(OpenTradeBaseView));

		public OpenTradeBaseView()
		{
			// The binder is given this links object, so the object must be constructed first, and
			// both steps come before InitializeComponent.
			__propertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);
			TradeViewCurrencyBinder.BindTradeBaseDetail(__propertyChangedLinks, this);

			this.InitializeComponent();
		}

		public OpenTradeBase OpenTradeBase
		{
			get { return (OpenTradeBase)GetValue(OpenTradeBaseProperty); }
			set { SetValue(OpenTradeBaseProperty, value); }
		}

		public TradeBase TradeBase
		{
			get { return OpenTradeBase; }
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

			// TradeBase has no backing property of its own. This entry uses expressions naming
			// both properties to record TradeBase as depending on OpenTradeBase.
			this.AddPropertyDependency(dependencyDictionary, () => TradeBase, () => OpenTradeBase);
		}
		#endregion
	}
}
