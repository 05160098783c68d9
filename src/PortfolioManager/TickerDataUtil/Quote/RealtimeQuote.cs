/*
 * Holds one period's close, open, high, low, volume, two extra values and a status as a mutable
 * quote whose setters raise change notifications through the SetProperty and RaisePropertyChanged
 * helpers of its base class. A live quote can be refreshed in place from another quote with
 * UpdateWith, copied with Clone or CloneTo, and ordered by time. The shared Empty instance has
 * status Empty, zero for every number and DateTime.MinValue as its time.
 */
using System;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.TickerDataUtil.Quote
{
    /// <summary>
    /// Represents a financial quote (i.e. open, close, high, low, and volume for a period of time)
    /// </summary>
    public sealed class RealtimeQuote : SimpleBindableObject, IComparable<RealtimeQuote>, IRealtimeQuote, IReadOnlyQuote
    {
        private static readonly RealtimeQuote s_empty = new RealtimeQuote(0, 0, 0, 0, 0, DateTime.MinValue, 0, 0,QuoteStatus.Empty);

        public static RealtimeQuote Empty
        {
            get { return s_empty; }
        }

        private double m_close;
        private double m_open;
        private double m_high;
        private double m_low;
        private double m_volume;
        private DateTime m_dateTime;
        private double m_aux1;
        private double m_aux2;
        private QuoteStatus m_quoteStatus;
        /// <summary>
        /// Assigns the fields directly, so no change notification fires and dateTime is stored
        /// exactly as given, without the whole-second rounding the DateTime setter applies.
        /// </summary>
        public RealtimeQuote(double close, double open, double high, double low,
            double volume, DateTime dateTime, double aux1, double aux2, QuoteStatus quoteStatus)
        {
            m_close = close;
            m_open = open;
            m_high = high;
            m_low = low;
            m_volume = volume;
            m_dateTime = dateTime;
            m_aux1 = aux1;
            m_aux2 = aux2;
            m_quoteStatus = quoteStatus;
        }

        public double Close
        {
            get { return m_close; }
            set { SetProperty(ref m_close, value, () => GetPropertyName(() => Close), new { Close }); }
        }

        public double Open
        {
            get { return m_open; }
            set { SetProperty(ref m_open, value, () => GetPropertyName(() => Open), new { Open }); }
        }

        public double High
        {
            get { return m_high; }
            set { SetProperty(ref m_high, value, () => GetPropertyName(() => High), new { High }); }
        }

        public double Low
        {
            get { return m_low; }
            set { SetProperty(ref m_low, value, () => GetPropertyName(() => Low), new { Low }); }
        }

        public double Volume
        {
            get { return m_volume; }
            set { SetProperty(ref m_volume, value, () => GetPropertyName(() => Volume), new { Volume }); }
        }

        /// <summary>
        /// Unlike the other properties, this one is set by hand, because the value must be
        /// normalised before the equality check that decides whether to notify.
        /// </summary>
        public DateTime DateTime
        {
            get { return m_dateTime; }
            set
            {
                // Rounds down to a whole-second interval before comparing, so storing 10:00:05.7
                // keeps 10:00:05, and a later set to 10:00:05.2 matches it and raises no event.
                var newValue = DateTimeExtensions.RoundDownToInterval(value, TimeSpan.TicksPerSecond);
                if (m_dateTime != newValue)
                {
                    m_dateTime = newValue;
                    RaisePropertyChanged(() => GetPropertyName(() => DateTime), new { DateTime });
                }
            }
        }

        public double Aux1
        {
            get { return m_aux1; }
            set
            {
                SetProperty(ref m_aux1, value, () => GetPropertyName(() => Aux1), new { Aux1 });
            }
        }

        public double Aux2
        {
            get { return m_aux2; }
            set
            {
                SetProperty(ref m_aux2, value, () => GetPropertyName(() => Aux2), new { Aux2 });
            }
        }

        public QuoteStatus QuoteStatus
        {
            get { return m_quoteStatus; }
            set
            {
                SetProperty(ref m_quoteStatus, value, () => GetPropertyName(() => QuoteStatus), new { QuoteStatus });
            }
        }


        /// <summary>
        /// Copies each value except QuoteStatus through its setter, so listeners get one
        /// notification per value that actually changed, the date is rounded to the second and the
        /// current status is kept.
        /// </summary>
        public void UpdateWith(IRealtimeQuote realtimeQuote)
        {
            Close = realtimeQuote.Close;
            Open = realtimeQuote.Open;
            High = realtimeQuote.High;
            Low = realtimeQuote.Low;
            Volume = realtimeQuote.Volume;
            DateTime = realtimeQuote.DateTime;
            Aux1 = realtimeQuote.Aux1;
            Aux2 = realtimeQuote.Aux2;
        }


        /// <summary>
        /// Both explicit interface members forward to the public copy methods, so IReadOnlyQuote
        /// callers also receive a RealtimeQuote.
        /// </summary>
        IReadOnlyQuote IReadOnlyQuote.Clone()
        {
            return CloneTo(DateTime);
        }

        IReadOnlyQuote IReadOnlyQuote.CloneTo(DateTime newDateTime)
        {
            return CloneTo(newDateTime);
        }

        public RealtimeQuote Clone()
        {
            return CloneTo(DateTime);
        }

        /// <summary>
        /// Builds the copy through the constructor, so newDateTime keeps any sub-second part
        /// instead of being rounded as the setter would do.
        /// </summary>
        public RealtimeQuote CloneTo(DateTime newDateTime)
        {
            return new RealtimeQuote(Close, Open, High, Low, Volume, newDateTime, Aux1, Aux2, QuoteStatus);
        }

        /// <summary>
        /// Orders by DateTime alone, so two quotes in the same second compare as 0 whatever their
        /// prices; a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(RealtimeQuote other)
        {
            return DateTime.CompareTo(other.DateTime);
        }
    }
}
