/*
 * Code-behind for a user control holding the ticker change layout; its only work is loading the
 * XAML in the constructor.
 */
namespace Views {
    using PortfolioManager.UI.Window.Trade.Adjustment.TickerChange;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// TickerChangeView
    /// </summary>
    public sealed partial class TickerChangeView : NotifyingUserControl {
        
        /// <summary>
        /// TickerChangeView Constructor
        /// </summary>
        public TickerChangeView() {
            this.InitializeComponent();
        }
    }
}
