using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PortfolioManager.Util.Binding;
using Xunit;

namespace PortfolioManager.Tests
{
    public class CoreTests
    {
        // The message bus, the property-change links (PropertyChangedLinks, Errors) and the change
        // log all attach through WPF's WeakEventManager, which Mono's WindowsBase does not
        // implement (GetCurrentManager throws NotImplementedException), so they are not run here.
        // The background task queue stops at a hidden string as it is built (its DispatchedList
        // checks its argument with a hidden message).

        private sealed class Position : SimpleBindableObject
        {
            private decimal price;
            private int quantity;

            public decimal Price { get { return price; } set { SetProperty(ref price, value, nameof(Price)); } }

            public int Quantity { get { return quantity; } set { SetProperty(ref quantity, value, nameof(Quantity)); } }

            public decimal Value => Price * Quantity;

            [Label("Quantity")]
            public string Caption => Quantity + " shares";

            public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
            {
                base.InitializePropertyDependencyTree(tree);
                AddPropertyDependency(tree, () => Value, () => Price);
                AddPropertyDependency(tree, () => Value, () => Quantity);
            }
        }

        private static List<string> Raised(INotifyPropertyChanged source)
        {
            var names = new List<string>();
            source.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void AChangedPropertyAlsoAnnouncesThePropertiesThatDependOnIt()
        {
            var position = new Position();
            var raised = Raised(position);

            position.Price = 10m;
            Assert.Equal(new[] { "Price", "Value" }, raised);

            raised.Clear();
            position.Quantity = 3;
            Assert.Contains("Value", raised);
            Assert.Contains("Caption", raised);
            Assert.Equal("Quantity", raised[0]);

            raised.Clear();
            position.Price = 10m;
            Assert.Empty(raised);
        }

        [Fact]
        public void ASortedListPlacesNewItemsInOrderAndAnnouncesChangedItems()
        {
            var first = new Position { Price = 5m };
            // Built empty: the constructor taking a list stops at a hidden string (argument check).
            var list = new SortableBindingList<Position> { first, new Position { Price = 1m } };
            var changes = new List<string>();
            list.ListChanged += (sender, e) => changes.Add(e.ListChangedType + "@" + e.NewIndex);

            list.Sort((x, y) => x.Price.CompareTo(y.Price));
            Assert.Equal(new[] { 1m, 5m }, new[] { list[0].Price, list[1].Price });

            changes.Clear();
            list.Add(new Position { Price = 3m });
            Assert.Equal(new[] { 1m, 3m, 5m }, new[] { list[0].Price, list[1].Price, list[2].Price });
            Assert.Equal("ItemAdded@1", changes[0]);

            changes.Clear();
            first.Quantity = 2;
            Assert.Contains("ItemChanged@2", changes);
        }

        // Modelled on the error summary's HideErrors, which passes a ValueHolder<bool> as the
        // pivot panels' ShowAll does.
        private sealed class ErrorFlags : SimpleBindableObject
        {
            private bool hideErrors;

            public bool HideErrors { get { return hideErrors; } set { SetProperty(ref hideErrors, value, () => GetPropertyName(() => HideErrors), new ValueHolder<bool>(HideErrors)); } }
        }

        private sealed class Spread : BindableObject
        {
            private double bid;
            private double ask;

            public double Bid { get { return bid; } set { SetProperty(ref bid, value, () => NameOf(() => Bid), new ValueHolder<double>(Bid)); } }

            public double Ask { get { return ask; } set { SetProperty(ref ask, value, () => NameOf(() => Ask), new ValueHolder<double>(Ask)); } }
        }

        // Properties that pass the same closure type along with their name each announce their
        // own name, so a binding to either one updates.
        [Fact]
        public void PropertiesPassingTheSameClosureTypeAnnounceTheirOwnNames()
        {
            var panel = new PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade.ClosedTradesPivotGridViewPanelModel();
            var flags = new ErrorFlags();
            var raisedByPanel = Raised(panel);
            var raisedByFlags = Raised(flags);
            flags.HideErrors = true;
            panel.ShowAll = false;
            Assert.Equal(new[] { "HideErrors" }, raisedByFlags);
            Assert.Equal(new[] { "ShowAll" }, raisedByPanel);

            var spread = new Spread();
            var raisedBySpread = Raised(spread);
            spread.Bid = 1.5;
            spread.Ask = 1.6;
            Assert.Equal(new[] { "Bid", "Ask" }, raisedBySpread);
        }

        [Fact]
        public void ADateRangeOnlyOrdersAndContainsWithBothEndsSet()
        {
            var open = new DateRange(new DateTime(2020, 1, 1), null);
            Assert.False(open.IsOrdered(true));
            Assert.False(open.IsWithinRange(new DateTime(2021, 1, 1)));

            var range = new DateRange(new DateTime(2020, 1, 1), new DateTime(2020, 12, 31));
            Assert.True(range.IsOrdered(false));
            Assert.True(range.IsWithinRange(new DateTime(2020, 12, 31)));
            Assert.False(range.IsWithinRange(new DateTime(2021, 1, 1)));
            Assert.False(new DateRange(new DateTime(2021, 1, 1), new DateTime(2020, 1, 1)).IsOrdered(true));
            Assert.False(new DateRange(DateTime.MinValue, new DateTime(2020, 1, 1)).IsOrdered(false));
            Assert.True(new DateRange(DateTime.MinValue, new DateTime(2020, 1, 1)).IsOrdered(true));
        }

        [Fact]
        public void ApplyingDatesOnlyWidensARange()
        {
            var range = new DateRange(new DateTime(2020, 3, 1), new DateTime(2020, 6, 1));

            range.ApplyDates(false, new[] { new DateTime(2020, 4, 1), DateTime.MaxValue });
            Assert.Equal(new DateTime(2020, 3, 1), range.StartDate);
            Assert.Equal(new DateTime(2020, 6, 1), range.EndDate);

            range.ApplyDates(false, new DateRange(new DateTime(2019, 1, 1), new DateTime(2020, 5, 1)));
            Assert.Equal(new DateTime(2019, 1, 1), range.StartDate);
            Assert.Equal(new DateTime(2020, 6, 1), range.EndDate);

            var empty = new DateRange();
            empty.ApplyDates(false, new[] { new DateTime(2020, 2, 1), new DateTime(2020, 1, 1) });
            Assert.Equal(new DateTime(2020, 1, 1), empty.StartDate);
            Assert.Equal(new DateTime(2020, 2, 1), empty.EndDate);
        }

        [Fact]
        public void SubtractingFromACoverageKeepsOnlyTheTargetsOwnDates()
        {
            var coverage = new DateRangeCoverage();
            coverage.AddDates(new[] { new DateTime(2020, 5, 1), new DateTime(2020, 10, 1) });

            var before = coverage.Subtract(new DateTime(2020, 1, 1), new DateTime(2020, 3, 1)).Single();
            Assert.Equal(new DateTime(2020, 1, 1), before.StartDate);
            Assert.Equal(new DateTime(2020, 3, 1), before.EndDate);

            var after = coverage.Subtract(new DateTime(2020, 11, 1), new DateTime(2020, 12, 1)).Single();
            Assert.Equal(new DateTime(2020, 11, 1), after.StartDate);
            Assert.Equal(new DateTime(2020, 12, 1), after.EndDate);
        }

        [Fact]
        public void AParsedTimeWithAnOffsetIsTakenBackToUtc()
        {
            var behind = TimeSpan.FromHours(-5);
            Assert.Equal(new DateTime(2020, 1, 1, 14, 0, 0), new DateParser.ParseResult(0, 10, 11, 6, new DateTime(2020, 1, 1, 9, 0, 0), behind).AdjustedDateTime());
            Assert.Equal(new DateTime(1, 1, 1, 6, 0, 0), new DateParser.ParseResult(-1, -1, 0, 11, new DateTime(2020, 1, 1, 1, 0, 0), behind).AdjustedDateTime());
        }
    

        private static SortableKey At(DayOfWeek day, int hour)
        {
            return new SortableKey((SortKey)day, TimeSpan.FromHours(hour));
        }

        [Fact]
        public void TradingHoursSpanDaysAcrossTheWeekendAndKeepTheirBorders()
        {
            // Friday 22:00 to Monday 06:00, as a market open over the weekend.
            var hours = new WeekTimeRange(DayOfWeek.Friday, TimeSpan.FromHours(22), DayOfWeek.Monday, TimeSpan.FromHours(6));

            Assert.True(hours.Contains(At(DayOfWeek.Saturday, 12)));
            Assert.True(hours.Contains(At(DayOfWeek.Sunday, 0)));
            Assert.False(hours.Contains(At(DayOfWeek.Thursday, 12)));
            Assert.False(hours.Contains(At(DayOfWeek.Friday, 21)));
            Assert.False(hours.Contains(At(DayOfWeek.Monday, 7)));

            Assert.True(hours.Contains(At(DayOfWeek.Friday, 22)));
            Assert.False(hours.ContainsOpen(At(DayOfWeek.Friday, 22)));
            Assert.True(hours.Contains(At(DayOfWeek.Monday, 6)));
            Assert.False(hours.ContainsOpen(At(DayOfWeek.Monday, 6)));

            // Identical and enclosing ranges overlap; ranges that only touch at a border do not.
            Assert.True(hours.Overlaps(new WeekTimeRange(DayOfWeek.Friday, TimeSpan.FromHours(22), DayOfWeek.Monday, TimeSpan.FromHours(6))));
            Assert.True(hours.Overlaps(new WeekTimeRange(DayOfWeek.Friday, TimeSpan.FromHours(20), DayOfWeek.Monday, TimeSpan.FromHours(8))));
            Assert.False(hours.Overlaps(new WeekTimeRange(DayOfWeek.Monday, TimeSpan.FromHours(6), DayOfWeek.Monday, TimeSpan.FromHours(9))));
        }
    

        // The bus holds each distinct message once for a paused context; MessageKey decides what
        // is distinct.
        [Fact]
        public void HeldMessagesAreTheSameOnlyWithTheSameSenderMessageAndSymbolsInOrder()
        {
            var sender = UniqueKey.Create();
            var key = new MessageKey(sender, Views.ReloadRequestType.ReloadTicker, new[] { "A", "B" });

            Assert.True(key.Equals(new MessageKey(sender, Views.ReloadRequestType.ReloadTicker, new[] { "A", "B" })));
            Assert.False(key.Equals(new MessageKey(sender, Views.ReloadRequestType.ReloadTicker, new[] { "B", "A" })));
            Assert.False(key.Equals(new MessageKey(sender, Views.ReloadRequestType.ReloadTickers, new[] { "A", "B" })));
            var otherSender = new MessageKey(UniqueKey.Create(), Views.ReloadRequestType.ReloadTicker, new[] { "A", "B" });
            Assert.False(key.Equals(otherSender));
            Assert.Equal(0, key.CompareTo(otherSender));
            Assert.True(new MessageKey(null, Views.ReloadRequestType.ReloadDataFeeds, new string[0]).CompareTo(key) < 0);
        }
    

        // Quote files start with a signed version record and keep their summaries in checksummed
        // blocks of the binary store.
        [Fact]
        public void AQuoteFileHeaderReadsBackItsVersionAndRejectsAnyOtherFile()
        {
            var file = new System.IO.MemoryStream();
            var store = new BinaryPayloadStream(file);
            new VersionRecord(new Version(2, 1)).Write(store);
            // Flush leaves the position, so the block follows the version record.
            var afterVersion = store.GetPosition();
            store.Flush();
            Assert.Equal(afterVersion, store.GetPosition());
            store.WriteChecksummedPayload(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });

            store.SetPosition(0);
            var read = new VersionRecord(null);
            read.Read(store);
            Assert.Equal(new Version(2, 1), read.Version);
            Assert.Equal(file.Length - 16, read.GetEnd());
            var block = store.ReadChecksummedPayload();
            Assert.Equal(0x04030201, block.ReadInt());

            file.GetBuffer()[file.Length - 1] ^= 0xFF;
            store.SetPosition(read.GetEnd());
            Assert.Throws<System.IO.InvalidDataException>(() => store.ReadChecksummedPayload());

            var other = new BinaryPayloadStream(new System.IO.MemoryStream(new byte[16]));
            Assert.Throws<System.IO.FileFormatException>(() => new VersionRecord(null).Read(other));
        }
    }
}
