/*
 * Turns a list of trades into a dated series of aggregate values, one point per row of a quote
 * table built for the trades' distinct tickers between start and end. ComputeReturnSeries walks
 * the rows and counts the trades bought by each row's date. It values each of those trades at its
 * realized sale or at the row's quote, then passes the values to the subclass's
 * CalculateAggregate. The context passed along is created once per call. Subclasses supply the
 * record and context types, the per-trade valuation and the aggregation. Valuing a trade
 * overwrites its sell settings and ticker price, so the trade objects are shared, mutated state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public abstract class TradeValueSeries<TContext, TRecord> where TContext : class
{
    private readonly IBusinessModelState businessModelState;
    private readonly TickerQuotesType tickerQuotesType;
    /// <summary>
    /// Quote table in which each row, keyed by date, holds a nullable price per ticker column. It
    /// is built once, in the constructor.
    /// </summary>
    private readonly AlignedSeriesTable valuation;
    private readonly TradesList tradesList;

    protected abstract TRecord CreateTradeRecord(TradeBase trade);
    protected abstract TContext CreateContext();
    /// <summary>
    /// Receives one value per trade bought by dateTime, in buy-date order, and returns the series
    /// point for that date.
    /// </summary>
    protected abstract double CalculateAggregate(TContext context, DateTime dateTime, double[] values);
    protected abstract double GetTickerValue(TradeBase trade);
    protected abstract double GetRealizedValue(TradeBase trade);

    protected TradeValueSeries(BusinessModelContext businessModelContext, TradesList tradesList, TickerQuotesType tickerQuotesType, PriceField priceField, DateTime start, DateTime end)
    {
        this.businessModelState = businessModelContext;
        // Distinct gives each ticker a single column, even when several trades share it.
        IEnumerable<TickerObjectId> tickerKeys = tradesList.BusinessModels.Select(trade => trade.Ticker.TickerKey).Distinct();
        // This must come after businessModelState is assigned, because GetBusinessModelState
        // supplies the data feed engine.
        this.valuation = QuoteSeriesBuilder.BuildQuoteSeries(this.GetBusinessModelState().PortfolioManagerState.GetDataFeedEngine(), tickerKeys, tickerQuotesType, priceField, start, end);
        this.tradesList = tradesList;
        this.tickerQuotesType = tickerQuotesType;
    }

    protected IBusinessModelState GetBusinessModelState()
    {
        return this.businessModelState;
    }

    protected TickerQuotesType GetTickerQuotesType()
    {
        return this.tickerQuotesType;
    }

    protected AlignedSeriesTable GetValuation()
    {
        return this.valuation;
    }

    protected TradesList GetTradesList()
    {
        return this.tradesList;
    }

    public IReadOnlyList<TrackedValue<double>> ComputeReturnSeries()
    {
        List<IndexedTrade> indexedTrades = CreateIndexedTrades(this.GetTradesList().BusinessModels, this.GetValuation());
        List<TrackedValue<double>> result = new List<TrackedValue<double>>();
        TContext context = this.CreateContext();
        int boughtCount = 0;
        foreach (KeyValuePair<DateTime, double?[]> row in this.GetValuation().GetRows())
        {
            // boughtCount only grows across rows, so it assumes rows arrive in ascending date
            // order. For example, buy dates of Jan 1, Jan 5 and Jan 9 with a row for Jan 6 give
            // boughtCount 2.
            for (; boughtCount < indexedTrades.Count; boughtCount++)
            {
                if (!(indexedTrades[boughtCount].GetTrade().BuyDateTime <= row.Key))
                {
                    break;
                }
            }
            // Rows dated before the first purchase add no point to the series.
            if (boughtCount == 0)
            {
                continue;
            }
            bool quoteMissing = false;
            double[] values = new double[boughtCount];
            for (int index = 0; index < boughtCount; index++)
            {
                IndexedTrade indexedTrade = indexedTrades[index];
                // A trade sold on or before the row's date contributes its realized value and
                // needs no quote.
                if (indexedTrade.GetTrade().Sold && indexedTrade.GetTrade().SellDateTime <= row.Key)
                {
                    values[index] = this.GetSoldValue(indexedTrade.GetTrade());
                }
                else
                {
                    double? quote = row.Value[indexedTrade.GetIndex()];
                    // One missing quote drops the whole row from the series, instead of
                    // aggregating a partial set of values.
                    if (!quote.HasValue)
                    {
                        quoteMissing = true;
                        break;
                    }
                    values[index] = this.GetCurrentValue(indexedTrade.GetTrade(), row.Key, quote.Value);
                }
            }
            if (!quoteMissing)
            {
                double aggregate = this.CalculateAggregate(context, row.Key, values);
                result.Add(new TrackedValue<double>(row.Key, aggregate));
            }
        }
        return result;
    }

    private static List<IndexedTrade> CreateIndexedTrades(IEnumerable<TradeBase> trades, AlignedSeriesTable valuation)
    {
        // Each trade is paired with its ticker's column in the quote table, so a row's prices can
        // be indexed directly.
        List<IndexedTrade> indexedTrades = CollectionExtensions.AsReusable(
            trades.Select(trade => new IndexedTrade(trade, valuation.GetColumnIndex()[trade.Ticker.TickerKey])));
        Comparer<IndexedTrade> comparer = Comparer<IndexedTrade>.Create(
            (first, second) => first.GetTrade().BuyDateTime.CompareTo(second.GetTrade().BuyDateTime));
        // List.Sort is not stable, so trades with equal buy dates may end up in any order.
        indexedTrades.Sort(comparer);
        return indexedTrades;
    }

    private double GetCurrentValue(TradeBase trade, DateTime dateTime, double price)
    {
        // Property-change events stay suspended while the trade is reconfigured and valued, and
        // are re-enabled afterwards.
        trade.SuspendPropertyChangedEvents = true;
        trade.SelectedSellPriceType = SellPriceType.Ticker;
        trade.SelectedSellDateTimeType = SellDateTimeType.Ticker;
        trade.SelectedSellTradeExpensesType = SellTradeExpensesType.Computed;
        decimal? tickerPrice = NullableDecimalConverter.ToNullableDecimal(price);
        // If the converter gives no value for the price, the trade's buy price becomes the ticker
        // price.
        trade.TickerPrice = tickerPrice.HasValue ? tickerPrice.GetValueOrDefault() : (decimal)trade.BuyPrice;
        trade.TickerPriceDateTime = dateTime;
        double value = this.GetTickerValue(trade);
        trade.SuspendPropertyChangedEvents = false;
        return value;
    }

    private double GetSoldValue(TradeBase trade)
    {
        trade.SuspendPropertyChangedEvents = true;
        // Switches the trade to its real sell date, price and expenses, so that GetRealizedValue
        // sees the actual sale.
        trade.SelectedSellDateTimeType = SellDateTimeType.Real;
        trade.SelectedSellPriceType = SellPriceType.Real;
        trade.SelectedSellTradeExpensesType = SellTradeExpensesType.Real;
        double value = this.GetRealizedValue(trade);
        trade.SuspendPropertyChangedEvents = false;
        return value;
    }

    /// <summary>
    /// Pairs a trade with its ticker's column index in the valuation table.
    /// </summary>
    private sealed class IndexedTrade
    {
        private readonly TradeBase trade;
        private readonly int index;

        public IndexedTrade(TradeBase trade, int index)
        {
            this.trade = trade;
            this.index = index;
        }

        public TradeBase GetTrade()
        {
            return this.trade;
        }

        public int GetIndex()
        {
            return this.index;
        }
    }
}
