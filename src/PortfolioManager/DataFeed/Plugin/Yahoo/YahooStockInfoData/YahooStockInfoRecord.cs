/*
 * Holds a stock's name and optional dividend details; each date or rate is null when not supplied.
 */
using System;

namespace PortfolioManager.DataFeed.Plugin.Yahoo.YahooStockInfoData
{
    public sealed class YahooStockInfoRecord
    {
        public string StockName { get; set; }
        public DateTime? ExDividendDate { get; set; }
        public DateTime? DividendPayDate { get; set; }
        public decimal? DividendRatePerUnit { get; set; }
    }
}
