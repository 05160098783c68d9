/*
 * Holds the open and close trades from a transaction import as two sortable lists and exposes
 * Trades, a combined view over both. Trades has no backing field, so the dependency tree links it
 * to the two list properties it is built from.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	public class FinalTradesModel : SimpleBindableObject
	{
		private SortableBindingList<OpenTradeBase> openTrades;
		private SortableBindingList<CloseTradeBase> closeTrades;

		public FinalTradesModel()
		{
			this.openTrades = new SortableBindingList<OpenTradeBase>();
			this.closeTrades = new SortableBindingList<CloseTradeBase>();
		}

		public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
		{
			base.InitializePropertyDependencyTree(propertyDependencyTree);
			this.AddPropertyDependency(propertyDependencyTree, () => Trades, () => OpenTrades);
			this.AddPropertyDependency(propertyDependencyTree, () => Trades, () => CloseTrades);
		}

		public SortableBindingList<OpenTradeBase> OpenTrades
		{
			get => this.openTrades;
			set => this.SetProperty(ref this.openTrades, value, () => this.GetPropertyName(() => OpenTrades), new { OpenTrades });
		}

		public SortableBindingList<CloseTradeBase> CloseTrades
		{
			get => this.closeTrades;
			set => this.SetProperty(ref this.closeTrades, value, () => this.GetPropertyName(() => CloseTrades), new { CloseTrades });
		}

		public CompositeCollection<TradeBase> Trades
		{
			get
			{
				// A new CompositeCollection is built on every read, with the open trades added as
				// a source before the close trades.
				CompositeCollection<TradeBase> combined = new CompositeCollection<TradeBase>();
				combined.AddSource(OpenTrades);
				combined.AddSource(CloseTrades);
				return combined;
			}
		}
	}
}
