using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.UI.Window.SelectTradeFilter;
using Xunit;

namespace PortfolioManager.Tests
{
    // The portfolio panels under Mono. Each panel loads on a BusinessModelContext, which needs a
    // ViewContext2: its data feed reads the settings store (AppSettingsStore), which stops at a
    // hidden string, and ViewModelBase.LoadView logs its task under hidden strings. Beneath that,
    // the trade grids, the summary and the charts build a TradesList, whose constructor stops at a
    // hidden string (the prefetch paths), and every TradeBase row links its properties through
    // WeakEventManager, which Mono lacks; so do the object repositories (LayoutStore's layouts,
    // the account and income lists). Custom grid columns evaluate through a FormulaRunner, which
    // stops at a hidden string (its function registry). These tests run what lies beneath: the
    // ticker query and list the upcoming dividends panel builds, the trade filters the grids and
    // the filter dialog hand to TradeFilterEvaluator, the quote window and alignment of the chart
    // series, a custom grid row, and the stored layouts.
    public class PortfolioViewsTests
    {
        // The business state a panel hands to its lists, as BusinessModelState2 builds it, with
        // fixed quote options in place of the settings store.
        internal sealed class State : IBusinessModelState
        {
            private sealed class Quotes : ITickerQuotesOptions
            {
                public TickerQuotesType GetQuotesType() => TickerQuotesType.EndOfDay;
                public bool UseTickerQuotes() => false;
            }

            public State(LazyDataContext session)
            {
                Session = session;
                BusinessModelCache = new BusinessModelCache2(session);
            }

            public ViewContext2 PortfolioManagerState => null;
            public LazyDataContext Session { get; }
            public BusinessModelCache2 BusinessModelCache { get; }
            public ICurrencyConverter CurrencyConverter { get; } = new MoneyConverter();
            public ITickerQuotesOptions Options { get; } = new Quotes();
            public TradeFilter TradeFilterList { get; } = new TradeFilter(Array.Empty<SourceDescriptor>());
            public DateRange DataRange { get; } = new DateRange();
        }

        private static SessionCommitter NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("views-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            return new SessionCommitter(false);
        }

        private static UserObject CreateUser(UnitOfWork unitOfWork)
        {
            var user = new UserObject(unitOfWork) { Name = "Owner" };
            user.CurrencyObject = new CurrencyObject(unitOfWork) { Code = "AUD", Name = "Australian Dollar" };
            return user;
        }

        private static StockTickerObject Ticker(UnitOfWork unitOfWork, string symbol)
        {
            return new StockTickerObject(unitOfWork) { Symbol = symbol, MarketObject = new MarketObject(unitOfWork) { Name = "ASX" } };
        }

        private static OpenShareTradeObject Open(UnitOfWork unitOfWork, UserObject user, TickerBaseObject ticker, DateTime date)
        {
            var trade = new OpenShareTradeObject(unitOfWork) { UserObject = user, TickerBaseObject = ticker, PositionType = PositionType.Long, TransactionDateTime = date };
            trade.OpenTradeQuantityObjects.Add(new OpenTradeQuantityObject(unitOfWork) { Quantity = 100m, Price = 10m });
            trade.CurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfWork) { ConversionRate = 1m };
            return trade;
        }

        private static CloseShareTradeObject Sell(UnitOfWork unitOfWork, UserObject user, OpenTradeBaseObject trade, DateTime date)
        {
            var close = new CloseShareTradeObject(unitOfWork) { UserObject = user, TickerBaseObject = trade.TickerBaseObject, TransactionDateTime = date };
            trade.OpenTradeQuantityObjects[0].CloseTradeQuantityObjects.Add(new CloseTradeQuantityObject(unitOfWork) { Quantity = 100m, CloseTradeBaseObject = close });
            return close;
        }

        private static string[] Kept(TradeFilter filter, UnitOfWork unitOfWork, params OpenTradeBaseObject[] trades)
        {
            var evaluator = new TradeFilterEvaluator(unitOfWork, filter);
            return trades.Where(trade => !evaluator.IsOpenTradeExcluded(trade)).Select(trade => trade.TickerBaseObject.Symbol).ToArray();
        }

        // The upcoming dividends panel (show-only-applicable) lists the stock tickers the
        // user holds unsold in a share trade that have both an ex-dividend date and a rate. (The
        // feed update of each row then stops at the data feed's settings store.)
        [Fact]
        public void UpcomingDividendsListTheHeldTickersWithAnExDateAndARate()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var bhp = Ticker(uow, "BHP");
            bhp.ExDividendDate = new DateTime(2020, 3, 1);
            bhp.DividendRatePerUnit = 0.5m;
            var cba = Ticker(uow, "CBA");
            cba.ExDividendDate = new DateTime(2020, 3, 2);
            var nab = Ticker(uow, "NAB");
            nab.ExDividendDate = new DateTime(2020, 3, 3);
            nab.DividendRatePerUnit = 0.8m;
            Open(uow, user, bhp, new DateTime(2020, 1, 2));
            Open(uow, user, cba, new DateTime(2020, 1, 2));
            Sell(uow, user, Open(uow, user, nab, new DateTime(2020, 1, 2)), new DateTime(2020, 1, 20));
            Ticker(uow, "WBC").DividendRatePerUnit = 1m;
            session.CommitChanges();

            var held = TickerRepository.GetOpenStockTickers(uow, false).ToList();
            Assert.Equal(new[] { "BHP", "CBA" }, held.Select(t => t.Symbol).OrderBy(s => s));

            var rows = new StockTickerRepository(new State(new LazyDataContext(user.TypeSafeUserObjectID, session, false)), held);
            rows.ApplyDividendFilter();
            rows.ApplyFilters();
            var row = Assert.Single(rows.BusinessModels);
            Assert.Equal("BHP", row.Symbol);
            Assert.Equal(new DateTime(2020, 3, 1), row.ExDividendDate);
            Assert.Equal(0.5m, row.DividendRatePerUnit);
        }

        // The open trades grid keeps, for its date range, the trades still open at the end
        // of the range (opened by then and not sold by then); with "initially opened" it keeps the
        // trades opened within the range.
        [Fact]
        public void OpenTradesGridKeepsTheTradesStillOpenAtTheEndOfItsRange()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var unsold = Open(uow, user, Ticker(uow, "AAA"), new DateTime(2020, 1, 10));
            var soldInRange = Open(uow, user, Ticker(uow, "BBB"), new DateTime(2020, 1, 5));
            Sell(uow, user, soldInRange, new DateTime(2020, 1, 20));
            var soldLater = Open(uow, user, Ticker(uow, "CCC"), new DateTime(2020, 1, 6));
            Sell(uow, user, soldLater, new DateTime(2020, 2, 5));
            var openedLater = Open(uow, user, Ticker(uow, "DDD"), new DateTime(2020, 2, 10));
            var before = Open(uow, user, Ticker(uow, "EEE"), new DateTime(2019, 12, 20));
            session.CommitChanges();
            var range = new DateRange(new DateTime(2020, 1, 1), new DateTime(2020, 1, 31));

            // As OpenTradesGridPanel builds its filter: the panel's mode, then the toolbar's range.
            var currentlyOpen = new TradeFilter(Array.Empty<SourceDescriptor>()).Clone();
            currentlyOpen.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.CurrentlyOpen));
            currentlyOpen.AddFilter(SourceDescriptor.FromDataRange(range));
            Assert.Equal(new[] { "AAA", "CCC", "EEE" }, Kept(currentlyOpen, uow, unsold, soldInRange, soldLater, openedLater, before));

            var initiallyOpen = new TradeFilter(Array.Empty<SourceDescriptor>()).Clone();
            initiallyOpen.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.InitialOpen));
            initiallyOpen.AddFilter(SourceDescriptor.FromDataRange(range));
            Assert.Equal(new[] { "AAA", "BBB", "CCC" }, Kept(initiallyOpen, uow, unsold, soldInRange, soldLater, openedLater, before));
        }

        // The closed trades grid shows the sales made within its range; without a range
        // ("show all") every sale stays.
        [Fact]
        public void ClosedTradesGridKeepsTheSalesInsideItsRange()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var inside = Sell(uow, user, Open(uow, user, Ticker(uow, "AAA"), new DateTime(2020, 1, 2)), new DateTime(2020, 1, 20));
            var outside = Sell(uow, user, Open(uow, user, Ticker(uow, "BBB"), new DateTime(2020, 1, 2)), new DateTime(2020, 2, 20));
            session.CommitChanges();

            var showAll = new TradeFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.Closed));
            var ranged = showAll.Clone();
            ranged.AddFilter(SourceDescriptor.FromDataRange(new DateRange(new DateTime(2020, 1, 1), new DateTime(2020, 1, 31))));

            var evaluator = new TradeFilterEvaluator(uow, ranged);
            Assert.False(evaluator.IsCloseTradeOutOfRange(inside));
            Assert.True(evaluator.IsCloseTradeOutOfRange(outside));
            Assert.False(new TradeFilterEvaluator(uow, showAll).IsCloseTradeOutOfRange(outside));
        }

        // The shared filter dialog narrows a panel's trades to the chosen trade group and
        // position type; the load uses the choice made before it started.
        [Fact]
        public void TradeFilterDialogNarrowsTheTradesToTheChosenGroupAndPosition()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var group = new TradeGroupObject(uow) { Name = "Miners", UserObject = user };
            var inGroup = Open(uow, user, Ticker(uow, "BHP"), new DateTime(2020, 1, 2));
            new TradeGroupToOpenTradeLinkObject(uow) { TradeGroupObject = group, OpenTradeBaseObject = inGroup };
            var shortInGroup = Open(uow, user, Ticker(uow, "RIO"), new DateTime(2020, 1, 2));
            shortInGroup.PositionType = PositionType.Short;
            new TradeGroupToOpenTradeLinkObject(uow) { TradeGroupObject = group, OpenTradeBaseObject = shortInGroup };
            var outside = Open(uow, user, Ticker(uow, "CBA"), new DateTime(2020, 1, 2));
            session.CommitChanges();

            var dialog = new TradesFilterModel
            {
                IsTradeGroupSelected = true,
                SelectedTradeGroupObjectIDs = new[] { group.TypeSafeTradeGroupObjectID },
                IsPositionTypeSelected = true,
                SelectedPositionType = PositionType.Long
            };
            var load = dialog.MakeWorkingCopy();
            dialog.IsPositionTypeSelected = false;

            var filter = new TradeFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.All));
            load.ApplyFilters(filter);
            Assert.Equal(new[] { "BHP" }, Kept(filter, uow, inGroup, shortInGroup, outside));

            var next = new TradeFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.All));
            dialog.MakeWorkingCopy().ApplyFilters(next);
            Assert.Equal(new[] { "BHP", "RIO" }, Kept(next, uow, inGroup, shortInGroup, outside));
        }

        // With "all trades" and a trade group chosen, the trades the grid loads
        // (OpenTradeQueryBuilder.GetOpenTrades, as TradesList asks for them) are the group's, sold
        // or not; a sold trade of another group stays out.
        [Fact]
        public void AllTradesOfAChosenGroupLeaveOutTheSoldTradesOfOtherGroups()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var group = new TradeGroupObject(uow) { Name = "Miners", UserObject = user };
            var sold = Open(uow, user, Ticker(uow, "BHP"), new DateTime(2020, 1, 2));
            Sell(uow, user, sold, new DateTime(2020, 1, 20));
            new TradeGroupToOpenTradeLinkObject(uow) { TradeGroupObject = group, OpenTradeBaseObject = sold };
            var held = Open(uow, user, Ticker(uow, "RIO"), new DateTime(2020, 1, 2));
            new TradeGroupToOpenTradeLinkObject(uow) { TradeGroupObject = group, OpenTradeBaseObject = held };
            Sell(uow, user, Open(uow, user, Ticker(uow, "CBA"), new DateTime(2020, 1, 2)), new DateTime(2020, 1, 20));
            session.CommitChanges();

            var filter = new TradeFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.All), SourceDescriptor.FromTradeGroups(group.TypeSafeTradeGroupObjectID));
            var trades = OpenTradeQueryBuilder.GetOpenTrades(uow, false, user, filter);
            Assert.Equal(new[] { "BHP", "RIO" }, trades.Select(t => t.TickerBaseObject.Symbol).OrderBy(s => s));
        }

        // The equity and drawdown series load each ticker's quotes over the chart's range
        // with both ends rounded to the stamp of the quote type (end-of-day quotes carry the day),
        // and align them by date, a gap taking the ticker's last price. Beyond this the series
        // needs a BusinessModelContext and a TradesList (see above).
        [Fact]
        public void ChartQuotesCoverTheRangeOnTheirQuoteStampsAndAlignByDate()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var aaa = Ticker(uow, "AAA");
            var bbb = Ticker(uow, "BBB");
            session.CommitChanges();
            var first = new TickerObjectId(aaa);
            var second = new TickerObjectId(bbb);
            Func<int, double, IReadOnlyQuote> close = (day, price) => new EndOfDayQuote(price, price, price, price, 0, 0, new DateTime(2020, 1, day), 0, 0, QuoteStatus.New);

            // A chart from the 2nd at 14:30 to the 4th at 09:00 loads the quotes of the 2nd to
            // the 4th: the range's end is inclusive, as the loader's date range is.
            DateTime begin = TickerQuoteHelper.OffsetByQuoteType(new DateTime(2020, 1, 2, 14, 30, 0), TickerQuotesType.EndOfDay);
            DateTime end = TickerQuoteHelper.OffsetByQuoteType(new DateTime(2020, 1, 4, 9, 0, 0), TickerQuotesType.EndOfDay);
            var firstQuotes = new QuoteSeries<IReadOnlyQuote>(new[] { close(1, 10), close(2, 11), close(3, 12), close(4, 13) });
            var secondQuotes = new QuoteSeries<IReadOnlyQuote>(new[] { close(2, 20), close(4, 22) });
            firstQuotes.ApplyRange(begin, end);
            secondQuotes.ApplyRange(begin, end);

            var table = new AlignedSeriesTable(new System.Collections.Generic.Dictionary<TickerObjectId, System.Collections.Generic.IEnumerable<TrackedValue<double>>>
            {
                { first, firstQuotes.AsReadOnlyList().Select(q => new TrackedValue<double>(q.DateTime, q.Close)) },
                { second, secondQuotes.AsReadOnlyList().Select(q => new TrackedValue<double>(q.DateTime, q.Close)) }
            });
            Assert.Equal(new[] { new DateTime(2020, 1, 2), new DateTime(2020, 1, 3), new DateTime(2020, 1, 4) }, table.GetRows().Keys);
            Assert.Equal(new double?[] { 11, 20 }, table.GetRows()[new DateTime(2020, 1, 2)]);
            Assert.Equal(new double?[] { 12, 20 }, table.GetRows()[new DateTime(2020, 1, 3)]);
            Assert.Equal(new double?[] { 13, 22 }, table.GetRows()[new DateTime(2020, 1, 4)]);
        }

        // A custom grid row takes each column's value under the field name the
        // grid binds (CustomGridBase names column i "Column" + i, the row's property).
        [Fact]
        public void CustomGridRowTakesEveryColumnUnderTheFieldNameTheGridBinds()
        {
            var row = new RowBinding<string>("row");
            for (int i = 0; i < 25; i++)
                row.SetColumnValue("Column" + i, i);
            for (int i = 0; i < 25; i++)
                Assert.Equal(i, typeof(RowBinding<string>).GetProperty("Column" + i).GetValue(row));
        }

        // A layout saved under the grid's category is found again by category and name,
        // with the grid's bytes. (The purge of marked layouts runs at the start: StartTests.)
        [Fact]
        public void SavedLayoutIsLoadedByCategoryAndName()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow);
            var category = new LayoutCategoryObject(uow) { UserObject = user, LayoutType = LayoutType.BasicGridView, Identifier = "Closed trades" };
            new LayoutObject(uow) { Name = "Mine", LayoutData = new byte[] { 1, 2, 3 }, LayoutCategoryObject = category };
            session.CommitChanges();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            Assert.True(LayoutStore.TryFindLayout(reader, false, category.TypeSafeLayoutCategoryObjectID, "Mine", out var loaded));
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.LayoutData);
            Assert.False(LayoutStore.TryFindLayout(reader, false, category.TypeSafeLayoutCategoryObjectID, "Other", out _));
        }
    }
}
