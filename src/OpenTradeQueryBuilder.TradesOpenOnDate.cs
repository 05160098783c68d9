#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

#endregion

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    #region Static Members
    /// <summary>
    /// Returns each ticker once where the user has a settled share or share-margin trade dated
    /// before the day of lastSoldDateTime, which is either unsold (SoldStatus 0) or last sold on or
    /// after that day.
    /// </summary>
    public static IEnumerable<StockTickerObject> GetTickersWithOpenTrades(bool forceReload, UserObject user, DateTime lastSoldDateTime)
    {
        XPQuery<StockTickerObject> tickers = new XPQuery<StockTickerObject>(user.UnitOfWork, forceReload);
        XPQuery<OpenTradeBaseObject> openTrades = new XPQuery<OpenTradeBaseObject>(user.UnitOfWork, forceReload);

        // The join gives one row per matching trade, so a ticker with three open trades appears
        // three times here.
        var result = from trade in openTrades
            join ticker in tickers on trade.TickerBaseObject equals ticker
            where trade.UserObject == user
                  && trade.IsPending == false
                  && trade.IsIncomePending == false
                  && trade.TransactionDateTime.Date < lastSoldDateTime.Date
                  && ((trade.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None) || (trade.CurrentOpenTradeQuantityObject.LastSoldDateTime.Value.Date >= lastSoldDateTime.Date))
                  && (trade is OpenShareTradeObject || trade is OpenShareMarginTradeObject)
            select new { trade, ticker };

        // Distinct collapses those repeated tickers into one entry each.
        return result.Select(row => row.ticker).Distinct();
    }

    /// <summary>
    /// Uses the same filter as above, limited to the given ticker.
    /// </summary>
    public static IEnumerable<OpenTradeBaseObject> GetOpenTrades(bool forceReload, UserObject user, TickerBaseObject tickerBaseObject, DateTime lastSoldDateTime, bool includePending)
    {
        XPQuery<OpenTradeBaseObject> openTrades = new XPQuery<OpenTradeBaseObject>(user.UnitOfWork, forceReload);

        var result = from trade in openTrades
            where trade.UserObject == user
                  && trade.IsPending == false
                  && trade.IsIncomePending == false
                  && trade.TransactionDateTime.Date < lastSoldDateTime
                  && ((trade.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None) || (trade.CurrentOpenTradeQuantityObject.LastSoldDateTime.Value.Date >= lastSoldDateTime.Date))
                  && (trade is OpenShareTradeObject || trade is OpenShareMarginTradeObject)
                  && trade.TickerBaseObject == tickerBaseObject
            select trade;

        // The query is deferred and runs against the database only when enumerated.
        return result;
    }

    /// <summary>
    /// The quantity of the ticker the user holds on the date: the unsold quantities of the open
    /// trades above, pending ones left out.
    /// </summary>
    public static decimal GetOpenQuantity(bool forceReload, UserObject user, TickerBaseObject tickerBaseObject, DateTime date)
    {
        return GetOpenTrades(forceReload, user, tickerBaseObject, date, false).ToList().Sum(t => t.CurrentOpenTradeQuantityObject.QuantityUnsold);
    }

    /// <summary>
    /// The open trades a sale can draw from: the sale's ticker, opened before the sale's date.
    /// </summary>
    public static IEnumerable<OpenTradeBaseObject> GetOpenTrades(bool forceReload, CloseTradeBaseObject closeTradeBaseObject)
    {
        return GetOpenTrades(forceReload, closeTradeBaseObject.UserObject, closeTradeBaseObject.TickerBaseObject, closeTradeBaseObject.TransactionDateTime, false);
    }

    /// <summary>
    /// The open trades a new sale of this trade's ticker can draw from now.
    /// </summary>
    public static IEnumerable<OpenTradeBaseObject> GetOpenTrades(bool forceReload, OpenTradeBaseObject openTradeBaseObject)
    {
        return GetOpenTrades(forceReload, openTradeBaseObject.UserObject, openTradeBaseObject.TickerBaseObject, DateTime.Now, false);
    }

    /// <summary>
    /// Shows the stock splits applied to an open trade, one line a split in the order they took
    /// effect: date, quantity before and after. Reads the trade in a unit of work of its own.
    /// </summary>
    public static void ShowSplits(ModelKey<OpenTradeBaseObject> openTrade)
    {
        using (var unitOfWork = new UnitOfWork())
        {
            if (!LazyDataContext.TryGetObject(unitOfWork, openTrade, out OpenTradeBaseObject trade))
                return;

            var splits = trade.OpenTradeQuantityObjects.OfType<OpenTradeSplitQuantityObject>().OrderBy(split => split.SplitEffectiveDateTime)
                .Select(split => string.Format("{0:d}: {1} -> {2}", split.SplitEffectiveDateTime, split.OriginalQuantity, split.NewQuantity));
            DevExpress.Xpf.Core.DXMessageBox.Show(string.Join(Environment.NewLine, splits), trade.TickerBaseObject.Symbol,
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }
    }
    #endregion

    public IEnumerable<TickerBaseObject> GetTickers(bool forceReload)
    {
        // Passes the flag on along with this instance's user.
        return GetTickers(forceReload, this.user);
    }
}
