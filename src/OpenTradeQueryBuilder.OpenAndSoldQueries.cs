/*
 * Two static builders turn a trade filter's descriptors into LINQ predicates over the current
 * user's trades. One selects open trades directly, and the other selects open trades through their
 * close-trade quantities. Each starts from a base predicate that drops pending and income-pending
 * records, then walks every descriptor, updating separate predicates for symbols, trade groups,
 * group unions and the main entity. After the loop, the union predicate is folded into the group
 * predicate, that result is applied to the main predicate, and the matching query helper runs with
 * the symbol predicate passed alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    // Builds the query for the open trades.
    private static IEnumerable<OpenTradeBaseObject> BuildOpenTradeQuery(UnitOfWork unitOfWork, bool forceReload, UserObject CurrentUser, ITradeFilter TradeViewFilter)
    {
        var User = CurrentUser;

        // This is the base predicate: only this user's trades that are neither pending nor
        // income-pending. Every descriptor below replaces it with a composed version, so these
        // conditions stay at its root.
        Expression<Func<OpenTradeBaseObject, bool>> OpenTradeFilterCriteria = t => t.UserObject.Oid == User.Oid && t.IsPending == false && t.IsIncomePending == false;

        // These three predicates stay null until a descriptor of their kind appears, and the
        // helpers receive whatever value they currently hold, null included.
        Expression<Func<TradeGroupObject, bool>> TradeGroupFilterCriteria = null;
        Expression<Func<TradeGroupUnionObject, bool>> TradeGroupUnionFilterCriteria = null;
        Expression<Func<SymbolObject, bool>> SymbolFilterCriteria = null;

        // Filters the open trade based on modes and groups.
        foreach (SourceDescriptor descriptor in TradeViewFilter.AllFilters())
        {
            // Position, Instrument, Ticker and DataRange descriptors replace the open-trade
            // predicate as they arrive. WatchList, TradeGroup and TradeGroupUnion only build their
            // own predicates, which are applied after the loop.
            switch (descriptor.GetKind())
            {
                case SourceDescriptor.SourceKind.WatchList:

                    SymbolFilterCriteria = AddSymbolFilterCriteria(SymbolFilterCriteria, descriptor);

                    break;

                case SourceDescriptor.SourceKind.TradeGroup:

                    // Build the criteria for the TradeGroup
                    TradeGroupFilterCriteria = AddTradeGroupFilterCriteria(TradeGroupFilterCriteria, descriptor);

                    break;

                case SourceDescriptor.SourceKind.TradeGroupUnion:
                    TradeGroupUnionFilterCriteria = AddTradeGroupUnionFilterCriteria(TradeGroupUnionFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Position:
                    OpenTradeFilterCriteria = FilterOpenTradesByPositionType(OpenTradeFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Instrument:
                    OpenTradeFilterCriteria = FilterOpenTradesByInstrumentType(OpenTradeFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Ticker:
                    OpenTradeFilterCriteria = FilterOpenTradesByTicker(OpenTradeFilterCriteria, descriptor);
                    break;

                // TradeStatus adds no condition here, but listing it keeps it out of the default
                // branch, which would throw.
                case SourceDescriptor.SourceKind.TradeStatus:
                    break;

                case SourceDescriptor.SourceKind.DataRange:

                    // Build the filter only if the from date has a value. 
                    if (descriptor.GetDataRange().IsOrdered(true) != true) { break; }
                    {
                        // Both bounds are nullable and are captured by the lambdas below. Only
                        // InitialOpen mode uses FromDate; the other mode reads ToDate alone.
                        DateTime? FromDate = descriptor.GetDataRange().StartDate;
                        DateTime? ToDate = descriptor.GetDataRange().EndDate;

                        // In InitialOpen mode a trade qualifies when its own transaction date
                        // falls inside the range, inclusive at both ends, so a trade dated exactly
                        // on ToDate is kept.
                        if (TradeViewFilter.TradeFilterMode() == TradeFilterModeType.InitialOpen)
                        {
                            OpenTradeFilterCriteria = ExpressionComposer.And(OpenTradeFilterCriteria, t => FromDate <= t.TransactionDateTime && t.TransactionDateTime <= ToDate);
                        }
                        else
                        {
                            // In other modes a trade qualifies if it was still held at ToDate. It
                            // must be opened on or before ToDate and either not currently Sold, or
                            // have at least one close quantity whose close trade is dated after
                            // ToDate. For example, a fully sold trade with one close after ToDate
                            // is kept, while one whose closes all fall on or before ToDate is
                            // dropped.
                            OpenTradeFilterCriteria =
                                ExpressionComposer.And(OpenTradeFilterCriteria, // Filter the date range for the Open Trade and,
                                    t => t.TransactionDateTime <= ToDate && // On or before the to date and not fully sold or closed after the to date.
                                    (t.CurrentOpenTradeQuantityObject.SoldStatus != OpenTradeSoldStatus.Sold
                                      || t.OpenTradeQuantityObjects.Any(quantity => quantity.CloseTradeQuantityObjects.Any(closeQuantity => closeQuantity.CloseTradeBaseObject.TransactionDateTime > ToDate)))
                                     );
                        }
                    }
                    break;

                default:
                    // Any unlisted kind aborts the whole build instead of being ignored.
                    throw new InvalidEnumException(descriptor.GetKind(), "TradeViewObjectIndex.ObjectType");
            }
        }

        // The union criteria must be merged into the group criteria first, because only the group
        // predicate is then applied to the open trades.
        TradeGroupFilterCriteria = ApplyTradeGroupUnionFilter(TradeGroupFilterCriteria, TradeGroupUnionFilterCriteria);
        OpenTradeFilterCriteria = ApplyTradeGroupFilter(OpenTradeFilterCriteria, TradeGroupFilterCriteria);

        // The symbol predicate targets SymbolObject rather than the trade, so it is handed to the
        // query helper separately instead of being composed into the open-trade predicate.
        IEnumerable<OpenTradeBaseObject> CriteriaResult = QueryOpenTradesWithSymbols(unitOfWork, forceReload, OpenTradeFilterCriteria, SymbolFilterCriteria);

        return CriteriaResult;
    }

    // Builds the query for the open trades that were sold.
    private static IEnumerable<OpenTradeBaseObject> BuildSoldOpenTradeQuery(UnitOfWork unitOfWork, Boolean forceReload, UserObject CurrentUser, ITradeFilter TradeViewFilter)
    {
        var User = CurrentUser;

        // Here the predicate is over close-trade quantities. Ownership and the pending flags are
        // checked on the parent open trade, and the close trade itself must also not be pending.
        Expression<Func<CloseTradeQuantityObject, bool>> CloseTradeQuantityFilterCriteria =
                                                            t =>
                                                                t.OpenTradeQuantityObject.OpenTradeBaseObject.UserObject.Oid == User.Oid
                                                                && t.OpenTradeQuantityObject.OpenTradeBaseObject.IsPending == false
                                                                && t.OpenTradeQuantityObject.OpenTradeBaseObject.IsIncomePending == false
                                                                && t.CloseTradeBaseObject.IsPending == false;

        // Filters the close trade based on modes and groups.
        Expression<Func<TradeGroupObject, bool>> TradeGroupFilterCriteria = null;
        Expression<Func<TradeGroupUnionObject, bool>> TradeGroupUnionFilterCriteria = null;
        Expression<Func<SymbolObject, bool>> SymbolFilterCriteria = null;

        foreach (SourceDescriptor descriptor in TradeViewFilter.AllFilters())
        {
            switch (descriptor.GetKind())
            {
                case SourceDescriptor.SourceKind.WatchList:
                    // The descriptor handling mirrors the open-trade query, but Position,
                    // Instrument and Ticker use the close-trade helpers, which take the
                    // close-quantity predicate.
                    SymbolFilterCriteria = AddSymbolFilterCriteria(SymbolFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.TradeGroup:
                    // Build the criteria for the TradeGroup
                    TradeGroupFilterCriteria = AddTradeGroupFilterCriteria(TradeGroupFilterCriteria, descriptor);

                    break;

                case SourceDescriptor.SourceKind.TradeGroupUnion:
                    TradeGroupUnionFilterCriteria = AddTradeGroupUnionFilterCriteria(TradeGroupUnionFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Position:
                    CloseTradeQuantityFilterCriteria = FilterCloseTradesByPositionType(CloseTradeQuantityFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Instrument:
                    CloseTradeQuantityFilterCriteria = FilterCloseTradesByInstrumentType(CloseTradeQuantityFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.Ticker:
                    CloseTradeQuantityFilterCriteria = FilterCloseTradesByTicker(CloseTradeQuantityFilterCriteria, descriptor);
                    break;

                case SourceDescriptor.SourceKind.DataRange:

                    // Build the filter only if the from date has a value. 
                    if (descriptor.GetDataRange().IsOrdered(true) != true) { break; }

                    // Unlike the open query, the range here is matched against the close trade's
                    // date, inclusive at both ends, and the filter mode is not consulted.
                    DateTime? BeginDate = descriptor.GetDataRange().StartDate;
                    DateTime? FinishDate = descriptor.GetDataRange().EndDate;
                    CloseTradeQuantityFilterCriteria =
                        ExpressionComposer.And(CloseTradeQuantityFilterCriteria, // Filter the date range for the Close Trade
                            t => t.CloseTradeBaseObject.TransactionDateTime >= BeginDate && t.CloseTradeBaseObject.TransactionDateTime <= FinishDate);
                    break;

                case SourceDescriptor.SourceKind.TradeStatus:
                    // TradeStatus is listed only so it does not reach the throwing default branch.
                    break;

                default:
                    throw new InvalidEnumException(descriptor.GetKind(), "TradeViewObjectIndex.ObjectType");
            }
        }

        // The same order is kept as in the open query: union first, then group, then the
        // close-quantity predicate.
        TradeGroupFilterCriteria = ApplyTradeGroupUnionFilter(TradeGroupFilterCriteria, TradeGroupUnionFilterCriteria);
        CloseTradeQuantityFilterCriteria = ApplyTradeGroupFilter(CloseTradeQuantityFilterCriteria, TradeGroupFilterCriteria);

        // DistinctBy keeps a single result per open-trade Oid, so an open trade that the query
        // returns more than once appears only once in the output.
        return CollectionExtensions.DistinctBy<OpenTradeBaseObject, long>(QueryOpenTrades(unitOfWork, forceReload, CloseTradeQuantityFilterCriteria, SymbolFilterCriteria), t => t.Oid);
    }
}
