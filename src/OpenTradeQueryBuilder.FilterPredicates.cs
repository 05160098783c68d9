/*
 * Builds LINQ predicates that narrow open trades and closed-trade quantity rows by instrument
 * type, position type and ticker, and gathers Or-joined criteria for symbols, trade groups and
 * trade group unions. The Filter methods pass the given left part straight to And and return the
 * combined predicate. The Add methods treat a null left part as having no criteria of that kind
 * yet. QueryOpenTradesWithSymbols runs the trade predicate through XPO. When a symbol predicate
 * exists, it first joins each trade to matching symbols and applies both predicates to the joined
 * rows.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    private static Expression<Func<OpenTradeBaseObject, bool>> FilterOpenTradesByInstrumentType(
        Expression<Func<OpenTradeBaseObject, bool>> predicateLeftPart, SourceDescriptor instrumentFilter)
    {
        // Each supported instrument type narrows trades to one derived open-trade class. Any other
        // value throws instead of returning the predicate unchanged, so a new enum member must get
        // its own case here.
        switch (instrumentFilter.InstrumentType)
        {
            case InstrumentType.Forex:
                predicateLeftPart = predicateLeftPart.And(m => m is OpenForexTradeObject);
                break;
            case InstrumentType.Futures:
                predicateLeftPart = predicateLeftPart.And(m => m is OpenFuturesTradeObject);
                break;
            case InstrumentType.Share:
                predicateLeftPart = predicateLeftPart.And(m => m is OpenShareTradeObject);
                break;
            case InstrumentType.ShareMargin:
                predicateLeftPart = predicateLeftPart.And(m => m is OpenShareMarginTradeObject);
                break;
            default:
                throw new InvalidEnumException(instrumentFilter.InstrumentType,
                    "Not supported instrument type.");
        }

        return predicateLeftPart;
    }

    private static Expression<Func<OpenTradeBaseObject, bool>> FilterOpenTradesByPositionType(
        Expression<Func<OpenTradeBaseObject, bool>> predicateLeftPart, SourceDescriptor positionFilter)
            => predicateLeftPart.And(m => m.PositionType == positionFilter.PositionType);

    private static Expression<Func<CloseTradeQuantityObject, bool>> FilterCloseTradesByInstrumentType(
        Expression<Func<CloseTradeQuantityObject, bool>> predicateLeftPart, SourceDescriptor instrumentFilter)
    {
        // This is the same mapping as for open trades, but the class test is made on the close
        // trade that each quantity row belongs to.
        switch (instrumentFilter.InstrumentType)
        {
            case InstrumentType.Forex:
                predicateLeftPart = predicateLeftPart.And(
                    m => m.CloseTradeBaseObject is CloseForexTradeObject);
                break;
            case InstrumentType.Futures:
                predicateLeftPart = predicateLeftPart.And(
                    m => m.CloseTradeBaseObject is CloseFuturesTradeObject);
                break;
            case InstrumentType.Share:
                predicateLeftPart = predicateLeftPart.And(
                    m => m.CloseTradeBaseObject is CloseShareTradeObject);
                break;
            case InstrumentType.ShareMargin:
                predicateLeftPart = predicateLeftPart.And(
                    m => m.CloseTradeBaseObject is CloseShareMarginTradeObject);
                break;
            default:
                throw new InvalidEnumException(instrumentFilter.InstrumentType,
                    "Not supported instrument type.");
        }

        return predicateLeftPart;
    }

    private static Expression<Func<CloseTradeQuantityObject, bool>> FilterCloseTradesByPositionType(
        Expression<Func<CloseTradeQuantityObject, bool>> predicateLeftPart, SourceDescriptor positionFilter)
            => predicateLeftPart.And(
                m => m.OpenTradeQuantityObject.OpenTradeBaseObject.PositionType == positionFilter.PositionType);

    // Filters of one kind are joined with Or: a symbol, group or union matching any selected
    // entry passes. A null left part means no filter of that kind yet.
    private static Expression<Func<SymbolObject, bool>> AddSymbolFilterCriteria(
        Expression<Func<SymbolObject, bool>> predicateLeftPart, SourceDescriptor watchListFilter)
    {
        // The Oid is copied now, so later changes to the filter object don't alter the expression.
        // For example, watch-list filters with Oids 5 and 9 build s => Oid == 5 Or Oid == 9.
        long watchListOid = watchListFilter.WatchLists.Oid;
        Expression<Func<SymbolObject, bool>> criteria = s => s.WatchListObject.Oid == watchListOid;
        // The first criteria of a kind is returned alone, and later ones are Or-ed onto it.
        return predicateLeftPart == null ? criteria : predicateLeftPart.Or(criteria);
    }

    private static Expression<Func<TradeGroupObject, bool>> AddTradeGroupFilterCriteria(
        Expression<Func<TradeGroupObject, bool>> predicateLeftPart, SourceDescriptor tradeGroupFilter)
    {
        long tradeGroupOid = tradeGroupFilter.TradeGroups.Oid;
        Expression<Func<TradeGroupObject, bool>> criteria = g => g.Oid == tradeGroupOid;
        return predicateLeftPart == null ? criteria : predicateLeftPart.Or(criteria);
    }

    private static Expression<Func<TradeGroupUnionObject, bool>> AddTradeGroupUnionFilterCriteria(
        Expression<Func<TradeGroupUnionObject, bool>> predicateLeftPart, SourceDescriptor tradeGroupUnionFilter)
    {
        long tradeGroupUnionOid = tradeGroupUnionFilter.TradeGroupUnions.Oid;
        Expression<Func<TradeGroupUnionObject, bool>> criteria = u => u.Oid == tradeGroupUnionOid;
        return predicateLeftPart == null ? criteria : predicateLeftPart.Or(criteria);
    }

    private static Expression<Func<OpenTradeBaseObject, bool>> FilterOpenTradesByTicker(
        Expression<Func<OpenTradeBaseObject, bool>> predicateLeftPart, SourceDescriptor tickerFilter)
    {
        long tickerOid = tickerFilter.Tickers.Oid;
        return predicateLeftPart.And(m => m.TickerBaseObject.Oid == tickerOid);
    }

    private static Expression<Func<CloseTradeQuantityObject, bool>> FilterCloseTradesByTicker(
        Expression<Func<CloseTradeQuantityObject, bool>> predicateLeftPart, SourceDescriptor tickerFilter)
    {
        long tickerOid = tickerFilter.Tickers.Oid;
        // The ticker is reached through the linked open trade, matching how
        // FilterOpenTradesByTicker compares TickerBaseObject.Oid.
        return predicateLeftPart.And(m => m.OpenTradeQuantityObject.OpenTradeBaseObject.TickerBaseObject.Oid == tickerOid);
    }

    private static IQueryable<OpenTradeBaseObject> QueryOpenTradesWithSymbols(UnitOfWork uow,
        bool trackingEnabled, Expression<Func<OpenTradeBaseObject, bool>> predicate,
        Expression<Func<SymbolObject, bool>> symbolPredicate)
    {
        // trackingEnabled is passed to both XPQuery instances, so the joined symbols are queried
        // with the same setting as the trades.
        var openTrades = new XPQuery<OpenTradeBaseObject>(uow, trackingEnabled);

        if (symbolPredicate != null)
        {
            // Both predicates are rewritten to take the holder. Here the trade parameter becomes
            // h.OpenTrade and the symbol parameter becomes h.Symbol, so the two can be joined with
            // And in one Where over the joined rows.
            var tradePredicate = ExpressionComposer.ReplaceParameterWithLambda<Func<OpenTradeBaseObject, bool>,
                Func<OpenTradeSymbolHolder, bool>, Func<OpenTradeSymbolHolder, OpenTradeBaseObject>>(
                    predicate, predicate.Parameters[0], h => h.OpenTrade);
            var symbolFilter = ExpressionComposer.ReplaceParameterWithLambda<Func<SymbolObject, bool>,
                Func<OpenTradeSymbolHolder, bool>, Func<OpenTradeSymbolHolder, SymbolObject>>(
                    symbolPredicate, symbolPredicate.Parameters[0], h => h.Symbol);

            // The join key is upper-cased symbol text plus market. So a ticker "eurusd" matches a
            // symbol "EURUSD" in the same market, but not the same text in another market. A trade
            // matching several symbol rows yields one joined row per match.
            var items = from t in openTrades
                        join s in new XPQuery<SymbolObject>(uow, trackingEnabled)
                            on new { Symbol = t.TickerBaseObject.Symbol.ToUpper(), t.TickerBaseObject.MarketObject } equals
                            new { Symbol = s.TickerSymbol.ToUpper(), s.MarketObject }
                        select new OpenTradeSymbolHolder { OpenTrade = t, Symbol = s };
            // After filtering, only the trade side of each joined row is returned.
            return items.Where(tradePredicate.And(symbolFilter)).Select(h => h.OpenTrade);
        }
        else
        {
            // With no symbol criteria, the join is skipped and only the trade predicate is
            // applied.
            return openTrades.Where(predicate);
        }
    }
}
