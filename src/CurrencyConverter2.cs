/*
 * Converts money between currencies using the close price of a currency-pair ticker, and caches
 * the conversion object for each currency pair. Convert returns the input unchanged when the codes
 * match. Otherwise it finds the pair's converter, loads quotes of the configured type from the
 * data feed engine, takes the quote nearest the date and passes the amount and the close rate to
 * the converter. If any step fails, or the amount is NaN, it puts the original number under the
 * target currency.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;
using System;
using System.Collections.Generic;

public sealed class CurrencyConverter2 : ICurrencyConverter
{
    private readonly IBusinessModelState state;
    private readonly TickerQuotesType quotesType;
    /// <summary>
    /// Keyed by the from and to currency codes. Only pairs that were found are stored, so a pair
    /// with no map is searched in the database again on every call.
    /// </summary>
    private readonly Dictionary<CompositeKey, CurrencyConverter3> converters;

    public CurrencyConverter2(BusinessModelState2 state, TickerQuotesType quotesType)
    {
        this.state = state;
        this.quotesType = quotesType;
        converters = new Dictionary<CompositeKey, CurrencyConverter3>();
    }

    public Money Convert(Money money, Currency targetCurrency, DateTime date)
    {
        // Currencies count as equal when their codes match; the instances are not compared.
        if (money.Currency.Code == targetCurrency.Code)
            return money;
        CurrencyConverter3 converter;
        if (!money.IsNaN && TryGetConverter(money.Currency, targetCurrency, out converter))
        {
            TickerObjectId tickerKey = converter.CurrencyPairTicker.TickerKey;
            QuoteSeries<IReadOnlyQuote> quotes;
            if (QuoteLoader.TryGetQuotes(state.PortfolioManagerState.GetDataFeedEngine(), tickerKey, quotesType, out quotes))
            {
                IReadOnlyQuote quote;
                if (quotes.TryGetNearest(date, out quote))
                {
                    decimal? rate = NullableDecimalConverter.TryToNullableDecimal(quote.Close);
                    if (rate.HasValue)
                    {
                        decimal? amount = money.Value;
                        return converter.Convert(amount.Value, rate.Value);
                    }
                }
            }
        }
        // Fallback with no rate: 100 USD to EUR with no usable quote returns 100 EUR, the number
        // copied unchanged.
        return new Money(targetCurrency, money.Value);
    }

    private bool TryGetConverter(Currency from, Currency to, out CurrencyConverter3 converter)
    {
        CompositeKey key = new CompositeKey(from.Code, to.Code);
        if (!converters.TryGetValue(key, out converter))
        {
            CurrencyConversionMapObject map;
            // The search uses the session's current unit of work and the pair only in the from-to
            // order given.
            if (CurrencyConversionMapProvider.TryFindByCurrencyPair(state.Session.GetSessionProvider().GetUnitOfWork(), false, from.Code, to.Code, out map))
            {
                // The converter comes from the business model cache and is also kept in this
                // instance's dictionary, so later calls skip both lookups.
                converter = state.BusinessModelCache.GetOrCreateCurrencyConversionMap(state, map);
                converters.Add(key, converter);
                return true;
            }
            converter = null;
            return false;
        }
        return true;
    }
}
