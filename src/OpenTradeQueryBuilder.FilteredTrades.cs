/*
 * Queries the XPO data layer for one user's trades and the tickers behind them. GetTickers and
 * GetUnsoldTrades share one filter: the owner's trades that are neither pending nor income-pending
 * and whose current quantity record has SoldStatus None. GetOpenTrades picks a query builder by
 * the filter's mode and copies its rows into a new list; the instance overload supplies the
 * provider's unit of work and the instance's user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using System.Collections;
using PortfolioManager.DatabaseModel;
using System.Data.SqlClient;
using PortfolioManager.BusinessModel;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase {
    /// <summary>
    /// The join keeps only tickers with at least one matching trade, and Distinct collapses a
    /// ticker that has several such trades into one entry.
    /// </summary>
    public static IEnumerable<TickerBaseObject> GetTickers(Boolean forceReload, UserObject owner) {
        return (from ticker in new XPQuery<TickerBaseObject>(owner.UnitOfWork, forceReload)
                join trade in new XPQuery<OpenTradeBaseObject>(owner.UnitOfWork, forceReload) on ticker equals trade.TickerBaseObject
                where trade.UserObject == owner && trade.IsPending == false && trade.IsIncomePending == false
                && trade.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None
                select ticker).Distinct();
    }
    /// <summary>
    /// Same trade filter as GetTickers, narrowed to a single ticker.
    /// </summary>
    public static IEnumerable<OpenTradeBaseObject> GetUnsoldTrades(Boolean forceReload, UserObject owner, TickerBaseObject tickerObject) {
        return (from trade in new XPQuery<OpenTradeBaseObject>(owner.UnitOfWork, forceReload)
                where trade.UserObject == owner && trade.IsPending == false && trade.IsIncomePending == false
                && trade.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None && trade.TickerBaseObject == tickerObject
                select trade).Distinct();
    }
    public IEnumerable<OpenTradeBaseObject> GetOpenTrades(Boolean forceReload, ITradeFilter filter) { return GetOpenTrades(GetUnitOfWorkProvider().GetUnitOfWork(), forceReload, user, filter); }
    /// <summary>
    /// AddRange enumerates the built query here, so the caller gets materialized rows rather than a
    /// deferred query.
    /// </summary>
    public static List<OpenTradeBaseObject> GetOpenTrades(DevExpress.Xpo.UnitOfWork unitOfWork, Boolean forceReload, UserObject owner, ITradeFilter filter) {
        List<OpenTradeBaseObject> list = new List<OpenTradeBaseObject>();
        // InitialOpen and CurrentlyOpen fall through to the same builder; any unlisted mode
        // throws.
        switch (filter.TradeFilterMode()) {
            case TradeFilterModeType.InitialOpen:
            case TradeFilterModeType.CurrentlyOpen:
                list.AddRange(BuildOpenTradeQuery(unitOfWork, forceReload, owner, filter));
                break;
            case TradeFilterModeType.Closed:
                list.AddRange(BuildSoldOpenTradeQuery(unitOfWork, forceReload, owner, filter));
                break;
            case TradeFilterModeType.All:
                list.AddRange(BuildAllTradesQuery(unitOfWork, forceReload, owner, filter));

                break;
            default:
                throw new InvalidEnumException(filter.TradeFilterMode(), nameof(filter.TradeFilterMode));
        }

        return list;
    }
}
