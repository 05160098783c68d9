/*
 * Keeps the trade passed to the constructor and exposes it through a read-only property.
 */
using DevExpress.Xpo;

using PortfolioManager.BusinessModel;

namespace Views
{
    [ViewName("DisplayTrade")]
    public sealed partial class DisplayTrade
    {
        private readonly TradeBase tradeBase;

        public DisplayTrade(TradeBase tradeBase)
        {
            // Stored before InitializeComponent, so TradeBase already has a value while the markup
            // loads.
            this.tradeBase = tradeBase;
            InitializeComponent();
        }

        public TradeBase TradeBase => this.tradeBase;
    }
}
