/*
 * Builds an AlignedSeriesTable of dated prices with one entry per distinct ticker id. Both dates
 * are shifted by quote type before loading, and each loaded quote list is projected onto the
 * requested price field. Ids whose quotes cannot be loaded map to an empty series.
 */
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class QuoteSeriesBuilder
{
    public static AlignedSeriesTable BuildQuoteSeries(DataFeedFacade entry, IEnumerable<TickerObjectId> series, TickerQuotesType type, PriceField priceType, DateTime startDate, DateTime endDate) {
        DateTime actStart = TickerQuoteHelper.OffsetByQuoteType(startDate, type);
        DateTime actEnd = TickerQuoteHelper.OffsetByQuoteType(endDate, type);
        Dictionary<TickerObjectId, IEnumerable<TrackedValue<double>>> map = new Dictionary<TickerObjectId, IEnumerable<TrackedValue<double>>>();
        foreach (var s in series)
        {
            // Repeated ids in series are skipped, because Dictionary.Add would throw on a
            // duplicate key.
            if (!map.ContainsKey(s))
            {
                QuoteSeries<IReadOnlyQuote> q;
                if (QuoteLoader.TryGetQuotes(entry, s, type, actStart, actEnd, out q))
                {
                    // Select is lazy, so prices are read and the price-field switch runs only when
                    // the table enumerates the sequence, not during this loop.
                    IEnumerable<TrackedValue<double>> range = q.AsReadOnlyList().Select(quote =>
                    {
                        double price;
                        switch (priceType)
                        {
                            case PriceField.High:
                                price = quote.High;
                                break;
                            case PriceField.Low:
                                price = quote.Low;
                                break;
                            case PriceField.Close:
                                price = quote.Close;
                                break;
                            case PriceField.Open:
                                price = quote.Open;
                                break;
                            default:
                                // An unlisted price field throws at enumeration time, even when no
                                // quotes were loaded for other ids.
                                throw new InvalidEnumException(priceType, StringResolver.GetString(-997538318));
                        }
                        return new TrackedValue<double>(quote.DateTime, price);
                    });
                    map.Add(s, range);
                } else
                {
                    // An empty list keeps a key for an id whose quotes failed to load, so the
                    // table still receives every distinct id.
                    List<TrackedValue<double>> div = new List<TrackedValue<double>>();
                    map.Add(s, div);
                }
            }
            
        }
        return new AlignedSeriesTable(map);
    }
}
