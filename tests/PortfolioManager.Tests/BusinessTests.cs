using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using Xunit;

namespace PortfolioManager.Tests
{
    public class BusinessTests
    {
        // Quote series values: a loaded value is Current; retimed or copied it becomes Stale;
        // marking it modified sends it back to Pending, while an empty value stays Empty.
        [Fact]
        public void TrackedValueStatusFollowsLoadsRetimingAndEdits()
        {
            var day = new DateTime(2020, 1, 2);
            var value = new TrackedValue<double>(day, 10.5);
            Assert.Equal(PointStatus.Current, value.Status);

            var retimed = value.WithTimestamp(day.AddDays(1));
            Assert.Equal(PointStatus.Stale, retimed.Status);
            Assert.Equal(10.5, retimed.Value);

            var pending = new TrackedValue<double>(day);
            Assert.Equal(PointStatus.Pending, pending.Status);
            pending.CopyFrom(value);
            Assert.Equal(PointStatus.Stale, pending.Status);
            pending.Value = 11;
            Assert.Equal(PointStatus.Current, pending.Status);
            pending.MarkModified();
            Assert.Equal(PointStatus.Pending, pending.Status);

            var empty = new TrackedValue<double>();
            empty.MarkModified();
            Assert.Equal(PointStatus.Empty, empty.Status);
        }

        // Market trading hours compare week times by day (Sunday first), then by time of day.
        [Fact]
        public void WeekTimesOrderByDayThenTime()
        {
            var mondayMorning = new SortableKey((SortKey)DayOfWeek.Monday, TimeSpan.FromHours(9));
            var mondayEvening = new SortableKey((SortKey)DayOfWeek.Monday, TimeSpan.FromHours(17));
            var sundayEvening = new SortableKey((SortKey)DayOfWeek.Sunday, TimeSpan.FromHours(23));

            Assert.True(mondayMorning < mondayEvening);
            Assert.True(sundayEvening < mondayMorning);
            Assert.True(mondayMorning == new SortableKey(SortKey.Monday, TimeSpan.FromHours(9)));
            Assert.True(mondayMorning.CompareTo(null) > 0);
        }

        private static Currency NewCurrency(string code)
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("business-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            var session = new SessionCommitter(false);
            return new Currency(new CurrencyObject(session.GetUnitOfWork()) { Code = code, Name = code });
        }

        // Trade list and account totals start from a zero amount in the base currency and add each
        // converted amount; one missing amount makes the total missing, and mixing currencies
        // labels the result Undefined.
        [Fact]
        public void MoneyTotalsStartAtZeroAndMissingAmountsSpread()
        {
            var aud = NewCurrency("AUD");
            var total = new Money(aud);
            Assert.True(total.IsZero);
            total += new Money(aud, 10m);
            total += new Money(aud, -4m);
            Assert.Equal(6m, total.Value);
            Assert.Equal("AUD", total.Currency.Code);

            var copy = new Money(total);
            Assert.Equal(total, copy);

            Assert.True((total + new Money(aud, null)).IsNaN);
            Assert.True((total + new Money(NewCurrency("USD"), 1m)).Currency.IsUndefined);

            // The plain converter relabels the amount; the same currency returns the same instance.
            var converter = new MoneyConverter();
            Assert.Same(total, converter.Convert(total, aud, DateTime.Today));
            Assert.Equal(6m, converter.Convert(total, NewCurrency("USD"), DateTime.Today).Value);
        }

        // Each business list copies the state's trade filter and adds its own source (a group, a
        // ticker, a watch list). The last trade status added decides the mode, single-valued kinds
        // are replaced, and a clone is independent of its original.
        [Fact]
        public void TradeFilterCloneKeepsSourcesAndTheLastStatusDecidesTheMode()
        {
            var filter = new TradeFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.CurrentlyOpen));
            Assert.Equal(TradeFilterModeType.CurrentlyOpen, filter.TradeFilterMode());
            filter.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.Closed));
            Assert.Equal(TradeFilterModeType.Closed, filter.TradeFilterMode());
            Assert.Single(filter.AllFilters());

            var range = new DateRange(new DateTime(2020, 1, 1), new DateTime(2020, 12, 31));
            filter.AddFilter(SourceDescriptor.FromDataRange(range));
            Assert.Same(range, filter.DataRangeFilter().GetDataRange());

            var clone = filter.Clone();
            clone.AddFilter(SourceDescriptor.FromTradeGroups(7L));
            Assert.Equal(TradeFilterModeType.Closed, clone.TradeFilterMode());
            Assert.True(clone.HasFilters(SourceDescriptor.SourceKind.TradeGroup));
            Assert.False(filter.HasFilters(SourceDescriptor.SourceKind.TradeGroup));
            Assert.Equal(2, filter.AllFilters().Count());
        }
    }
}
