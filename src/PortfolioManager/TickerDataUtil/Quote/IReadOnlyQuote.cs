/*
 * Describes one price bar: its time, open, high, low, close and volume, plus two extra values.
 * Only its status can be set, which marks the quote as new, in the database or empty. Two methods
 * return clones.
 */
using System;

namespace PortfolioManager.TickerDataUtil.Quote
{
    public interface IReadOnlyQuote
    {
        QuoteStatus QuoteStatus { get; set; }

        DateTime DateTime { get; }
        double Close { get; }
        double Open { get; }
        double High { get; }
        double Low { get; }
        double Volume { get; }

        double Aux1 { get; }
        
        double Aux2 { get; }

        IReadOnlyQuote Clone();

        IReadOnlyQuote CloneTo(DateTime dateTime);
    }

    public enum QuoteStatus
    {
        New = 0,

        InDatabase = 1,

        Empty = 2
    }
}
