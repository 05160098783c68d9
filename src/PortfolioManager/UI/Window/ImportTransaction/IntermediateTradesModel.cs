/*
 * Holds an import's open and close trades as two sortable binding lists and offers a combined
 * Trades view over both. The dependency tree links Trades to OpenTrades and CloseTrades, and the
 * Trades getter rebuilds the combined view from whichever lists are current.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.ImportTransaction
{
    public class IntermediateTradesModel : SimpleBindableObject
    {
        private SortableBindingList<OpenTradeBase> openTrades;
        private SortableBindingList<CloseTradeBase> closeTrades;

        /// <summary>
        /// Both lists start empty rather than null, so Trades can be read before any setter runs.
        /// </summary>
        public IntermediateTradesModel()
        {
            openTrades = new SortableBindingList<OpenTradeBase>();
            closeTrades = new SortableBindingList<CloseTradeBase>();
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            // Both registrations are needed; dropping one leaves Trades unlinked from that list
            // property.
            this.AddPropertyDependency(propertyDependencyTree, () => Trades, () => OpenTrades);
            this.AddPropertyDependency(propertyDependencyTree, () => Trades, () => CloseTrades);
        }
        
        public SortableBindingList<OpenTradeBase> OpenTrades { get { return this.openTrades; } set { this.SetProperty(ref this.openTrades, value, () => this.GetPropertyName(() => this.OpenTrades), new { OpenTrades });} }
        public SortableBindingList<CloseTradeBase> CloseTrades { get { return this.closeTrades; } set { this.SetProperty(ref this.closeTrades, value, () => this.GetPropertyName(() => this.CloseTrades), new { CloseTrades });} }

        public CompositeCollection<TradeBase> Trades
        {
            get
            {
                // A new collection is built on every read, with open trades added as the first
                // source and close trades as the second.
                var combined = new CompositeCollection<TradeBase>();

                combined.AddSource<OpenTradeBase>(this.OpenTrades);
                combined.AddSource<CloseTradeBase>(this.CloseTrades);
                
                return combined;
            }
        }
    }

}
