/*
 * Values each trade by its profit or loss at the close price, in the chosen currency, and totals
 * those values for each date.
 */
using System;
using System.Linq;
using FluentValidation;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class ProfitLossAccumulator : TradeCurrencyValuation<InstanceHolder>
{
	/// <summary>
	/// Trades are valued at the close price, in the given currency.
	/// </summary>
	public ProfitLossAccumulator(BusinessModelContext businessModelContext, TradesList tradesList, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, Currency currency, DateTime start, DateTime end)
		: base(businessModelContext, tradesList, tickerQuotesType, PriceField.Close, currency, start, end)
	{
	}

	protected override InstanceHolder CreateContext()
	{
		// Every valuation gets the same shared context from GetInstance rather than a new object.
		return InstanceHolder.GetInstance();
	}

	protected override double CalculateAggregate(InstanceHolder context, DateTime date, double[] values)
	{
		// For values [2.5, -1.0] this gives 1.5. An empty array gives 0.
		return values.Sum();
	}

	protected override Money CreateTradeRecord(TradeBase trade)
	{
		return trade.ProfitLoss;
	}
}
