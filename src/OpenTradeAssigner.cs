/*
 * Matches close trades to earlier open trades of the same ticker, instrument type and position
 * type, and records each match as one CloseTradeQuantity linked from both trades. Open trades are
 * added first and grouped by that triple, and each group stays sorted by transaction time, oldest
 * or newest first depending on the strategy. AssignCloseTrades then walks each close trade's group
 * in that order and takes from each open trade as much as both still have unassigned. It stops
 * when the close trade is filled or the group runs out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class OpenTradeAssigner
{
    /// <summary>
    /// Groups are keyed by a Tuple, which compares its three items by value, so separate tuples
    /// built from equal parts find the same group.
    /// </summary>
    private readonly PropertyDependencyTree<Tuple<TickerBaseObject, InstrumentType, PositionType>,
        OpenTradeBase> _openTradesToAssign;

    private readonly CloseTradeAssignmentStrategyType _strategyType;

    public OpenTradeAssigner(CloseTradeAssignmentStrategyType strategyType)
    {
        Func<ICollection<OpenTradeBase>> collectionFactory;
        switch (strategyType)
        {
            case CloseTradeAssignmentStrategyType.OldestFirst:
                // Earlier dates compare lower, so the oldest open trade is matched first.
                collectionFactory = () => new SortedSet<OpenTradeBase>(WithTieBreak(
                    ComparerExtensions.AsKeyComparer<OpenTradeBase, DateTime>(trade => trade.TransactionDateTime)));
                break;
            case CloseTradeAssignmentStrategyType.NewestFirst:
                collectionFactory = () =>
                    new SortedSet<OpenTradeBase>(WithTieBreak(
                        OrderingExtensions.Reverse(
                            ComparerExtensions.AsKeyComparer<OpenTradeBase, DateTime>(trade => trade.TransactionDateTime))));
                break;
            default:
                // Any other strategy value throws here, before the tree is created.
                throw new InvalidEnumException(strategyType,
                    $"invalid {nameof(CloseTradeAssignmentStrategyType)}: {strategyType}");
        }

        _openTradesToAssign = PropertyDependencyTree<Tuple<TickerBaseObject, InstrumentType, PositionType>,
            OpenTradeBase>.Create(collectionFactory);
        _strategyType = strategyType;
    }

    public void AddOpenTrades(IEnumerable<OpenTradeBase> openTrades)
    {
        foreach (var openTrade in openTrades)
        {
            var key = GetInstrument(openTrade);
            _openTradesToAssign.Add(key, openTrade);
        }
    }

    public void AssignCloseTrades(IEnumerable<CloseTradeBase> closeTrades)
    {
        foreach (var closeTrade in closeTrades)
        {
            var remainCloseTradeQuantity = closeTrade.QuantityUnassigned;
            // A close trade with nothing left to assign is skipped.
            if (remainCloseTradeQuantity <= 0) continue;

            var key = GetInstrument(closeTrade);
            // With no open trades for the instrument, the close trade stays unassigned.
            if (!_openTradesToAssign.TryGetValue(key, out var openTrades)) continue;

            foreach (var openTrade in openTrades)
            {
                var remainOpenTradeQuantity = openTrade.QuantityUnassigned;
                // Only open trades strictly earlier than the close trade qualify, so an open trade
                // with the same timestamp is skipped.
                if (remainOpenTradeQuantity <= 0 || openTrade.TransactionDateTime >= closeTrade.TransactionDateTime)
                    continue;
                // Example: 100 left on the close trade and 30 on the open trade gives 30; the next
                // open trade is then offered the remaining 70.
                var assignedQuantity = Math.Min(remainCloseTradeQuantity, remainOpenTradeQuantity);

                var closeTradeQuantity = new CloseTradeQuantity
                {
                    Quantity = assignedQuantity,
                    CloseTradeBase = closeTrade,
                    OpenTradeBase = openTrade
                };
                openTrade.CloseTradeQuantities.Add(closeTradeQuantity);
                closeTrade.CloseTradeQuantities.Add(closeTradeQuantity);

                // The remainder is read back from the close trade after the new quantity is
                // recorded, not computed from assignedQuantity.
                remainCloseTradeQuantity = closeTrade.QuantityUnassigned;
                if (remainCloseTradeQuantity == 0)
                    break;
            }
        }
    }

    private static Tuple<TickerBaseObject, InstrumentType, PositionType> GetInstrument(TradeBase trade)
    {
        return new Tuple<TickerBaseObject, InstrumentType, PositionType>(trade.TickerBaseObject,
            trade.InstrumentType, trade.PositionType);
    }

    private static IComparer<OpenTradeBase> WithTieBreak(IComparer<OpenTradeBase> comparer)
    {
        // Each call gets its own table and counter, so every group's set numbers its own trades.
        var order = new ConditionalWeakTable<OpenTradeBase, object>();
        long next = 0;
        // GetValue gives a trade the next number on its first lookup and returns that same number
        // afterwards.
        Func<OpenTradeBase, long> seq = t => (long)order.GetValue(t, _ => next++);
        // Example: A is added at 10:00, then B at 10:00; comparing B with A numbers A 0 and B 1,
        // and the result is 1, so B sorts after A.
        return Comparer<OpenTradeBase>.Create((x, y) =>
        {
            var result = comparer.Compare(x, y);
            // Equal dates keep the order the trades were added in: the set passes the trade being
            // added as x, so the one it already holds (y) is numbered first.
            return result != 0 || ReferenceEquals(x, y) ? result : -seq(y).CompareTo(seq(x));
        });
    }
}
