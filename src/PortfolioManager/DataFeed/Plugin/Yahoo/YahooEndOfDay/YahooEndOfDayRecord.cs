/*
 * One day's price bar from the Yahoo end-of-day feed: trading date, open, high, low, close, volume
 * and adjusted close.
 */
using System;

namespace PortfolioManager.DataFeed.Plugin.Yahoo.YahooEndOfDay
{
    /// <summary>
    /// End Of Day quote record
    /// </summary>
    public sealed class YahooEndOfDayRecord
    {
        public DateTime Date { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public int Volume { get; set; }
        public double AdjClose { get; set; }
    }
}
