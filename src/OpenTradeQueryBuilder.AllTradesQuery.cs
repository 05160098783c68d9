/*
 * Collects a user's open trades that match a trade filter, as one sequence. Two predicates are
 * built in parallel: one over open trades and one over close-trade quantities. Each filter
 * descriptor narrows one or both predicates, or builds a separate symbol or trade-group condition.
 * The trade-group-union condition is folded into the trade-group condition, which is then added to
 * both predicates. The two resulting queries, each given the symbol condition, are concatenated
 * and reduced to one entry per Oid.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    /// <summary>
    /// Base conditions keep only this user's trades that are not pending; open trades must also not
    /// be income-pending.
    /// </summary>
    private static IEnumerable<OpenTradeBaseObject> BuildAllTradesQuery(UnitOfWork unitOfWork, bool forceReload, UserObject userObject, ITradeFilter filter)
    {
        Expression<Func<OpenTradeBaseObject, bool>> predicateOpenTradeBase = o =>
            o.UserObject.Oid == userObject.Oid &&
            o.IsPending == false &&
            o.IsIncomePending == false;
        Expression<Func<CloseTradeQuantityObject, bool>> predicateCloseTradeQuantity = o =>
            o.CloseTradeBaseObject.UserObject.Oid == userObject.Oid &&
            o.CloseTradeBaseObject.IsPending == false;
        // Null means no filter of that kind has been given yet; the apply helpers below test for
        // null and then add no condition.
        Expression<Func<TradeGroupObject, bool>> tradeGroup = default(Expression<Func<TradeGroupObject, bool>>);
        Expression<Func<TradeGroupUnionObject, bool>> tradeGroupUnion = default(Expression<Func<TradeGroupUnionObject, bool>>);
        Expression<Func<SymbolObject, bool>> symbol = default(Expression<Func<SymbolObject, bool>>);
        foreach (SourceDescriptor descriptor in filter.AllFilters())
        {
            // Ticker narrows both predicates, while Position and Instrument narrow only the
            // open-trade predicate.
            switch (descriptor.GetKind())
            {
                case SourceDescriptor.SourceKind.WatchList:
                    symbol = AddSymbolFilterCriteria(symbol, descriptor);
                    break;
                case SourceDescriptor.SourceKind.TradeGroup:
                    tradeGroup = AddTradeGroupFilterCriteria(tradeGroup, descriptor);
                    break;
                case SourceDescriptor.SourceKind.TradeGroupUnion:
                    tradeGroupUnion = AddTradeGroupUnionFilterCriteria(tradeGroupUnion, descriptor);
                    break;
                case SourceDescriptor.SourceKind.Position:
                    predicateOpenTradeBase = FilterOpenTradesByPositionType(predicateOpenTradeBase, descriptor);
                    break;
                case SourceDescriptor.SourceKind.Instrument:
                    predicateOpenTradeBase = FilterOpenTradesByInstrumentType(predicateOpenTradeBase, descriptor);
                    break;
                case SourceDescriptor.SourceKind.Ticker:
                    predicateOpenTradeBase = FilterOpenTradesByTicker(predicateOpenTradeBase, descriptor);
                    predicateCloseTradeQuantity = FilterCloseTradesByTicker(predicateCloseTradeQuantity, descriptor);
                    break;
                case SourceDescriptor.SourceKind.DataRange:
                    // The range is applied only when IsOrdered(true) holds; otherwise this
                    // descriptor adds no condition.
                    if (descriptor.GetDataRange().IsOrdered(true))
                    {
                        DateTime? fromDate = descriptor.GetDataRange().StartDate;
                        DateTime? toDate = descriptor.GetDataRange().EndDate;
                        // An open trade passes if it was opened on or before toDate and is either
                        // not fully sold or has some close after fromDate. For example, a trade
                        // opened before the range and fully closed before fromDate is dropped.
                        predicateOpenTradeBase = ExpressionComposer.And<OpenTradeBaseObject>(predicateOpenTradeBase,
                            o =>
                                o.TransactionDateTime <= toDate &&
                                (o.CurrentOpenTradeQuantityObject.SoldStatus != OpenTradeSoldStatus.Sold ||
                                 o.OpenTradeQuantityObjects.Any(
                                     m =>
                                         m.CloseTradeQuantityObjects.Any(
                                             p =>
                                                 p.CloseTradeBaseObject.TransactionDateTime >
                                                 fromDate))));
                        // Close quantities count only when their closing transaction falls within
                        // the range, with both ends inclusive.
                        predicateCloseTradeQuantity = ExpressionComposer.And<CloseTradeQuantityObject>(predicateCloseTradeQuantity,
                            o =>
                                o.CloseTradeBaseObject.TransactionDateTime >= fromDate &&
                                o.CloseTradeBaseObject.TransactionDateTime <= toDate);
                    }
                    break;
                // Any kind not listed raises InvalidEnumException.
                default:
                    throw new InvalidEnumException(descriptor.GetKind(), StringResolver.GetString(-997516966));
                // TradeStatus descriptors are accepted here but add no condition.
                case SourceDescriptor.SourceKind.TradeStatus:
                    break;
            }
        }
        // The union condition must be merged first, because the next two steps read only
        // tradeGroup.
        tradeGroup = ApplyTradeGroupUnionFilter(tradeGroup, tradeGroupUnion);
        predicateOpenTradeBase = ApplyTradeGroupFilter(predicateOpenTradeBase, tradeGroup);
        predicateCloseTradeQuantity = ApplyTradeGroupFilter(predicateCloseTradeQuantity, tradeGroup);
        // The first query is built from the open-trade predicate and the second from the
        // close-quantity predicate. Both receive the same symbol condition.
        IQueryable<OpenTradeBaseObject> first = QueryOpenTradesWithSymbols(unitOfWork, forceReload, predicateOpenTradeBase, symbol);
        IQueryable<OpenTradeBaseObject> second = QueryOpenTrades(unitOfWork, forceReload, predicateCloseTradeQuantity, symbol);
        // A trade can be reached through both queries, so entries are made distinct by Oid.
        return
            CollectionExtensions.DistinctBy(Queryable.Concat(first, second), o => o.Oid);
    }

    /// <summary>
    /// Returns groupFilter unchanged when no union filter was given. When both exist, they are ANDed, so
    /// a group must satisfy both.
    /// </summary>
    private static Expression<Func<TradeGroupObject, bool>> ApplyTradeGroupUnionFilter(Expression<Func<TradeGroupObject, bool>> groupFilter, Expression<Func<TradeGroupUnionObject, bool>> unionFilter)
    {
        if (unionFilter != null)
        {
            // The template takes the filter as parameter p. Replacing p with unionFilter yields a
            // one-parameter expression over TradeGroupObject that is still an expression tree, not
            // a compiled delegate.
            Expression<Func<Func<TradeGroupUnionObject, bool>, TradeGroupObject, bool>> expression =
                (p, o) => o.TradeGroupUnionObjects.Any(p);
            Expression<Func<TradeGroupObject, bool>> unionCondition = ExpressionComposer.ReplaceParameter<Func<Func<TradeGroupUnionObject, bool>, TradeGroupObject, bool>, Func<TradeGroupObject, bool>>(expression, expression.Parameters[0], unionFilter);
            if (groupFilter != null)
                return ExpressionComposer.And<TradeGroupObject>(groupFilter, unionCondition);
            return unionCondition;
        }
        return groupFilter;
    }

    /// <summary>
    /// Adds the condition that the open trade has at least one trade group matching groupFilter. A
    /// null groupFilter leaves predicate unchanged.
    /// </summary>
    private static Expression<Func<OpenTradeBaseObject, bool>> ApplyTradeGroupFilter(Expression<Func<OpenTradeBaseObject, bool>> predicate, Expression<Func<TradeGroupObject, bool>> groupFilter)
    {
        if (groupFilter != null)
        {
            Expression<Func<Func<TradeGroupObject, bool>, OpenTradeBaseObject, bool>> expression =
                (p, o) => o.TradeGroupObjects.Any(p);
            Expression<Func<OpenTradeBaseObject, bool>> groupCondition = ExpressionComposer.ReplaceParameter<Func<Func<TradeGroupObject, bool>, OpenTradeBaseObject, bool>, Func<OpenTradeBaseObject, bool>>(expression, expression.Parameters[0], groupFilter);
            if (predicate != null)
                return ExpressionComposer.And<OpenTradeBaseObject>(predicate, groupCondition);
            return groupCondition;
        }
        return predicate;
    }

    /// <summary>
    /// Adds the condition that the open trade behind this close quantity has at least one trade
    /// group matching groupFilter. A null groupFilter leaves predicate unchanged.
    /// </summary>
    private static Expression<Func<CloseTradeQuantityObject, bool>> ApplyTradeGroupFilter(Expression<Func<CloseTradeQuantityObject, bool>> predicate, Expression<Func<TradeGroupObject, bool>> groupFilter)
    {
        if (groupFilter != null)
        {
            // Reaches the groups through the close quantity's open quantity and then that
            // quantity's open trade.
            Expression<Func<Func<TradeGroupObject, bool>, CloseTradeQuantityObject, bool>> expression =
                (p, o) => o.OpenTradeQuantityObject.OpenTradeBaseObject.TradeGroupObjects.Any(p);
            // Same parameter substitution as in ApplyTradeGroupUnionFilter, giving an expression
            // over CloseTradeQuantityObject alone.
            Expression<Func<CloseTradeQuantityObject, bool>> groupCondition = ExpressionComposer.ReplaceParameter<Func<Func<TradeGroupObject, bool>, CloseTradeQuantityObject, bool>, Func<CloseTradeQuantityObject, bool>>(expression, expression.Parameters[0], groupFilter);
            if (predicate != null)
                return ExpressionComposer.And<CloseTradeQuantityObject>(predicate, groupCondition);
            return groupCondition;
        }
        return predicate;
    }
}
