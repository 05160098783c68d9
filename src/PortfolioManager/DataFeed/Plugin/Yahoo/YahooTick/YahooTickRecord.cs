/*
 * Holds one Yahoo quote snapshot: last price and size, ask, bid, their sizes, volume and last
 * trade time; only volume is non-nullable.
 */
using System;

namespace PortfolioManager.DataFeed.Plugin.Yahoo.YahooTick
{
    public sealed class YahooTickRecord
    {
        public double? Last { get; set; }
        public double? LastSize { get; set; }

        public double? Ask { get; set; }
        public double? AskSize { get; set; }
        public double? Bid { get; set; }
        public double? BidSize { get; set; }
        public double Volume { get; set; }

        public DateTime? LastDateTime { get; set; }
    }
}
