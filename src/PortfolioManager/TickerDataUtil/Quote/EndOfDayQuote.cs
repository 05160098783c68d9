/*
 * Holds one day's open, high, low, close, volume, open interest, two auxiliary values and a status
 * as a mutable, bindable object. Every setter reports its change through SimpleBindableObject. The
 * constructor and CloneTo store values directly, so the date is rounded only when it is assigned
 * through DateTime. Quotes are ordered by date alone, and a shared Empty instance stands for a
 * quote with no data.
 */
using System;
using System.Windows;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.TickerDataUtil.Quote {
    public sealed class EndOfDayQuote : SimpleBindableObject, IComparable<EndOfDayQuote>, IOpenInterestQuote, IReadOnlyQuote {
        private double close;
        private double open;
        private double high;
        private double low;
        private double volume;
        private double oi;
        private DateTime dateTime;
        private double aux1;
        private double aux2;
        private QuoteStatus quoteStatus;
        /// <summary>
        /// A single shared instance with every value zero, DateTime.MinValue and QuoteStatus.Empty;
        /// the Empty property returns this same object each time.
        /// </summary>
        private static readonly EndOfDayQuote empty = new EndOfDayQuote(0, 0, 0, 0, 0, 0, DateTime.MinValue, 0, 0, QuoteStatus.Empty);

        /// <summary>
        /// Stores every argument as given; dateTime is not rounded here, unlike in the DateTime
        /// setter.
        /// </summary>
        public EndOfDayQuote(double close, double open, double high, double low, double volume, double openInterest, DateTime dateTime, double aux1, double aux2, QuoteStatus quoteStatus) {
            this.close = close;
            this.open = open;
            this.high = high;
            this.low = low;
            this.volume = volume;
            this.oi = openInterest;
            this.dateTime = dateTime;
            this.aux1 = aux1;
            this.aux2 = aux2;
            this.quoteStatus = quoteStatus;
        }

        public static EndOfDayQuote Empty {
            get { return empty; }
        }

        public double Close {
            get { return close; }
            set { SetProperty(ref close, value, () => GetPropertyName(() => Close), new { Close }); }
        }

        public double Open {
            get { return open; }
            set { SetProperty(ref open, value, () => GetPropertyName(() => Open), new { Open }); }
        }

        public double High {
            get { return high; }
            set { SetProperty(ref high, value, () => GetPropertyName(() => High), new { High }); }
        }

        public double Low {
            get { return low; }
            set { SetProperty(ref low, value, () => GetPropertyName(() => Low), new { Low }); }
        }

        public double Volume {
            get { return volume; }
            set { SetProperty(ref volume, value, () => GetPropertyName(() => Volume), new { Volume }); }
        }

        public double OpenInterest {
            get { return oi; }
            set { SetProperty(ref oi, value, () => GetPropertyName(() => OpenInterest), new { OpenInterest }); }
        }

        public DateTime DateTime {
            get { return dateTime; }
            set {
                // The value goes through RoundDownToInterval with a one-day interval in ticks, and
                // a change is raised only when that result differs from the stored date, so a
                // value that rounds to the stored date raises nothing.
                var newDate = DateTimeExtensions.RoundDownToInterval(value, TimeSpan.TicksPerDay);
                if (dateTime != newDate) {
                    dateTime = newDate;
                    RaisePropertyChanged(() => GetPropertyName(() => DateTime), new { DateTime });
                }
            }
        }

        public double Aux1 {
            get { return aux1; }
            set { SetProperty(ref aux1, value, () => GetPropertyName(() => Aux1), new { Aux1 }); }
        }

        public double Aux2 {
            get { return aux2; }
            set { SetProperty(ref aux2, value, () => GetPropertyName(() => Aux2), new { Aux2 }); }
        }

        public QuoteStatus QuoteStatus {
            get { return quoteStatus; }
            set { SetProperty(ref quoteStatus, value, () => GetPropertyName(() => QuoteStatus), new { QuoteStatus }); }
        }

        /// <summary>
        /// Copies each value through its setter, so notifications come from the setters and the
        /// date is rounded; QuoteStatus is not copied and keeps its current value.
        /// </summary>
        public void UpdateWith(IOpenInterestQuote endOfDayQuote) {
            Close = endOfDayQuote.Close;
            Open = endOfDayQuote.Open;
            High = endOfDayQuote.High;
            Low = endOfDayQuote.Low;
            Volume = endOfDayQuote.Volume;
            OpenInterest = endOfDayQuote.OpenInterest;
            DateTime = endOfDayQuote.DateTime;
            Aux1 = endOfDayQuote.Aux1;
            Aux2 = endOfDayQuote.Aux2;
        }

        /// <summary>
        /// The explicit IReadOnlyQuote members forward to the public methods, so both paths give
        /// the same kind of copy.
        /// </summary>
        IReadOnlyQuote IReadOnlyQuote.Clone() {
            return CloneTo(DateTime);
        }

        IReadOnlyQuote IReadOnlyQuote.CloneTo(DateTime dateTime) {
            return CloneTo(dateTime);
        }

        public EndOfDayQuote Clone() {
            return CloneTo(DateTime);
        }

        /// <summary>
        /// Copies all ten values, including QuoteStatus, into a new instance; the given date is
        /// stored without rounding.
        /// </summary>
        public EndOfDayQuote CloneTo(DateTime dateTime) {
            return new EndOfDayQuote(Close, Open, High, Low, Volume, OpenInterest, dateTime, Aux1, Aux2, QuoteStatus);
        }

        /// <summary>
        /// Compares dates only, so quotes on the same DateTime compare equal whatever their prices;
        /// a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(EndOfDayQuote other) {
            return DateTime.CompareTo(other.DateTime);
        }
    }
}
