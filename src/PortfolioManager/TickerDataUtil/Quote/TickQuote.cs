/*
 * Holds one market tick as a bindable object: last trade, bid and ask with their sizes, volume,
 * timestamp, two auxiliary values and a status. Each property setter goes through SetProperty with
 * its own property name. It serves bar-style quote interfaces by reporting the single Last price
 * as open, high, low and close. Values are copied in from another quote with UpdateWith and copied
 * out with Clone or CloneTo, and quotes order by timestamp alone.
 */
using PortfolioManager.Util.Binding;
using System;

namespace PortfolioManager.TickerDataUtil.Quote
{
    public sealed class TickQuote : SimpleBindableObject, IComparable<TickQuote>, IQuote, IReadOnlyQuote
    {
        /// <summary>
        /// This is one shared instance with every value at its default and status Empty, and the
        /// Empty property returns this same object on every access.
        /// </summary>
        private static readonly TickQuote empty = new TickQuote(default(double), default(double),
            default(double), default(double), default(double), default(double), default(double),
            default(DateTime), default(double), default(double), QuoteStatus.Empty);
        public static TickQuote Empty => empty;

        private double last;
        public double Last
        {
            get => last;
            set => SetProperty(ref last, value, nameof(Last));
        }

        private double lastSize;
        public double LastSize
        {
            get => lastSize;
            set => SetProperty(ref lastSize, value, nameof(LastSize));
        }

        private double bid;
        public double Bid
        {
            get => bid;
            set => SetProperty(ref bid, value, nameof(Bid));
        }

        private double bidSize;
        public double BidSize
        {
            get => bidSize;
            set => SetProperty(ref bidSize, value, nameof(BidSize));
        }

        private double ask;
        public double Ask
        {
            get => ask;
            set => SetProperty(ref ask, value, nameof(Ask));
        }

        private double askSize;
        public double AskSize
        {
            get => askSize;
            set => SetProperty(ref askSize, value, nameof(AskSize));
        }

        private double volume;
        public double Volume
        {
            get => volume;
            set => SetProperty(ref volume, value, nameof(Volume));
        }

        private DateTime dateTime;
        public DateTime DateTime
        {
            get => dateTime;
            set => SetProperty(ref dateTime, value, nameof(DateTime));
        }

        private double aux1;
        public double Aux1
        {
            get => aux1;
            set => SetProperty(ref aux1, value, nameof(Aux1));

        }

        private double aux2;
        public double Aux2
        {
            get => aux2;
            set => SetProperty(ref aux2, value, nameof(Aux2));
        }

        private QuoteStatus quoteStatus;
        public QuoteStatus QuoteStatus
        {
            get => quoteStatus;
            set => SetProperty(ref quoteStatus, value, nameof(QuoteStatus));
        }

        /// <summary>
        /// The constructor writes the fields directly rather than through the property setters, so
        /// building a quote does not go through SetProperty.
        /// </summary>
        public TickQuote(double last, double lastSize, double bid, double bidSize, double ask,
            double askSize, double volume, DateTime dateTime,
            double aux1, double aux2, QuoteStatus quoteStatus)
        {
            this.last = last;
            this.lastSize = lastSize;
            this.bid = bid;
            this.bidSize = bidSize;
            this.ask = ask;
            this.askSize = askSize;
            this.volume = volume;
            this.dateTime = dateTime;
            this.aux1 = aux1;
            this.aux2 = aux2;
            this.quoteStatus = quoteStatus;
        }

        /// <summary>
        /// A tick carries one price, so every bar value is Last; for example, with Last at 101.5,
        /// Open, High, Low and Close all read 101.5.
        /// </summary>
        public double Close => Last;
        public double Open => Last;
        public double High => Last;
        public double Low => Last;

        /// <summary>
        /// These explicit interface members forward to the public methods, which return TickQuote.
        /// </summary>
        IReadOnlyQuote IReadOnlyQuote.Clone() => CloneTo(DateTime);
        IReadOnlyQuote IReadOnlyQuote.CloneTo(DateTime dateTime) => CloneTo(dateTime);

        /// <summary>
        /// Each value is assigned through its setter, so each one passes through SetProperty;
        /// QuoteStatus is not copied and keeps its current value.
        /// </summary>
        public void UpdateWith(IQuote tickQuote)
        {
            Last = tickQuote.Last;
            LastSize = tickQuote.LastSize;
            Bid = tickQuote.Bid;
            BidSize = tickQuote.BidSize;
            Ask = tickQuote.Ask;
            AskSize = tickQuote.AskSize;
            Volume = tickQuote.Volume;
            DateTime = tickQuote.DateTime;
            Aux1 = tickQuote.Aux1;
            Aux2 = tickQuote.Aux2;
        }

        public TickQuote Clone() => CloneTo(DateTime);
        /// <summary>
        /// The copy takes every value, status included, but is stamped with the given time; Clone
        /// passes the current DateTime, giving an exact copy.
        /// </summary>
        public TickQuote CloneTo(DateTime dateTime) => new TickQuote(Last, LastSize, Bid, BidSize,
            Ask, AskSize, Volume, dateTime, Aux1, Aux2, QuoteStatus);

        /// <summary>
        /// Ordering uses the timestamp only, so two ticks at the same instant compare as 0 whatever
        /// their prices.
        /// </summary>
        public int CompareTo(TickQuote other) => DateTime.CompareTo(other.DateTime);


    }





}
