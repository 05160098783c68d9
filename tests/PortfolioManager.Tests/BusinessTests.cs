using System;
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
    }
}
