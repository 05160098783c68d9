/*
 * Computes, for each valued day, how far the summed value of the trades sits below the highest sum
 * seen so far, as a percentage of that high. CalculateAggregate keeps the running high in the
 * Preferences object that CreateContext creates, and uses its enabled flag to mark that no high
 * has been recorded yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public sealed class DrawdownCalculator : TradeCurrencyValuation<Preferences>
{
	/// <summary>
	/// Values the trades at each day's closing price, in the given currency.
	/// </summary>
	public DrawdownCalculator(BusinessModelContext businessModelContext, TradesList tradesList, TickerQuotesType tickerQuotesType, Currency currency, DateTime start, DateTime end)
		: base(businessModelContext, tradesList, tickerQuotesType, PriceField.Close, currency, start, end)
	{
	}

	protected override Preferences CreateContext()
	{
		return new Preferences();
	}

	protected override double CalculateAggregate(Preferences state, DateTime date, double[] values)
	{
		double total = values.Sum();
		// The first call only seeds the high with today's total, so its result is 0; later calls
		// raise the high only when the total exceeds it.
		if (state.IsEnabled())
		{
			state.SetThreshold(total);
			state.SetEnabled(false);
		}
		else if (total > state.GetThreshold())
		{
			state.SetThreshold(total);
		}
		// Example: a high of 200 and a total of 150 give a drawdown of 50, so the result is 25
		// percent.
		double drawdown = state.GetThreshold() - total;
		double percent = 0d;
		// A total at or above the high, or a high of zero, leaves the result at 0.
		if (drawdown > 0d && state.GetThreshold() != 0d)
		{
			percent = 100d * drawdown / state.GetThreshold();
		}
		return percent;
	}

	protected override Money CreateTradeRecord(TradeBase trade)
	{
		return trade.ProfitLoss;
	}
}
