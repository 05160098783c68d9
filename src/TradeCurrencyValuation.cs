/*
 * Base for trade value series expressed as Money in one fixed target currency. Ticker and realized
 * values both take the record from CreateTradeRecord, convert it into that currency at the trade's
 * selected sell time, and return the converted amount as a double.
 */
using System;
using System.Collections.Concurrent;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public abstract class TradeCurrencyValuation<T> : TradeValueSeries<T, Money> where T : class
{
  private readonly Currency m_currency;

  protected TradeCurrencyValuation(
    BusinessModelContext businessModelState,
    TradesList tradesList,
    TickerQuotesType tickerQuotesType,
    PriceField priceField,
    Currency currency,
    DateTime startProcessingDateTime,
    DateTime endProcessingDateTime) :
    base(businessModelState, tradesList, tickerQuotesType, priceField, startProcessingDateTime, endProcessingDateTime)
  {
    m_currency = currency;
  }

  protected Currency GetCurrency()
  {
    return m_currency;
  }

  protected override double GetTickerValue(TradeBase trade)
  {
    var moneyInTradeCurrency = CreateTradeRecord(trade);
    // Rates are looked up at SelectedSellDateTime, so the result changes with the sell date chosen
    // for the trade.
    return Convert.ToDouble(GetBusinessModelState().CurrencyConverter.Convert(moneyInTradeCurrency, GetCurrency(), trade.SelectedSellDateTime).Value);
  }

  protected override double GetRealizedValue(TradeBase trade)
  {
    var moneyInTradeCurrency = CreateTradeRecord(trade);
    return Convert.ToDouble(GetBusinessModelState().CurrencyConverter.Convert(moneyInTradeCurrency, GetCurrency(), trade.SelectedSellDateTime).Value);
  }
}
