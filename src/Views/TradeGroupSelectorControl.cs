/*
 * A sealed trade group selector that registers its dependency properties with a
 * DependencyRegistry2. TradeGroupObjectsProperty is passed apart from the intermediate and final
 * selected-objects properties.
 */
namespace Views {
    using PortfolioManager.UI.Window.Trade.Adjustment.TickerChange;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// TradeGroupSelectorControl
    /// </summary>
    public sealed class TradeGroupSelectorControl : TradeGroupSelector2 {
        
        private static readonly DependencyRegistry2 dependencyRegistry;
        
        /// <summary>
        /// A static constructor runs once, before the type is first used, so the registry exists
        /// before any instance is created.
        /// </summary>
        static TradeGroupSelectorControl() {
            dependencyRegistry = new DependencyRegistry2(typeof(TradeGroupSelectorControl), TradeGroupSelector2.TradeGroupObjectsProperty, new System.Windows.DependencyProperty[] {
                        TradeGroupSelector2.IntermediateSelectedTradeGroupObjectsProperty,
                        TradeGroupSelector2.SelectedTradeGroupObjectsProperty});
        }
    }
}
