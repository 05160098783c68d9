using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.TickerDataUtil.Quote;
using Xunit;

namespace PortfolioManager.Tests
{
    // Markets and trading hours, ticker quotes, currency conversion maps, watch lists.
    // Each test works on its own in-memory store, on the session's unit of work beneath the
    // repositories (see ModelTests). Formulas (instrument formulas on testing data, conversion
    // maps, alert conditions) run through FormulaRunner, which stops at DomainCatalog's hidden
    // strings; the engine beneath and the alerts' saved parameter values are FormulaTests' part.
    // Stops under Mono, named where a path reaches them: the presenters' views implement
    // IDispatcherHost, whose SetCursor takes WPF's Cursor (PresentationCore, absent under Mono); the
    // repositories (DatabaseModelStore) and the validators' property links listen through
    // WeakEventManager; DomainCatalog (and so FormulaRunner), AppSettingsStore (and so the quote
    // file paths and the formula limits) and the validators' captions read hidden strings.
    public class MarketFormulasAlertsTests
    {
        private static SessionCommitter NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("market-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            return new SessionCommitter(false);
        }

        private static UserObject CreateUser(UnitOfWork unitOfWork)
        {
            var user = new UserObject(unitOfWork) { Name = "Owner" };
            user.CurrencyObject = new CurrencyObject(unitOfWork) { Code = "AUD", Name = "Australian Dollar" };
            return user;
        }

        // Markets window: set/clear default, delete. The default is kept per market type.
        // (A deleted market is only marked, through MarketObjectCache's MarkForDeletion, which also
        // marks the market's tickers through a ticker repository: Mono stop; the purge of marked
        // markets at the start runs in StartTests.)
        [Fact]
        public void MarketDefaultIsSetAndClearedPerType()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var user = CreateUser(unitOfWork);
            var asx = new MarketObject(unitOfWork) { Name = "ASX", MarketType = MarketType.Ordinary };
            var nyse = new MarketObject(unitOfWork) { Name = "NYSE", MarketType = MarketType.Ordinary };
            var fx = new MarketObject(unitOfWork) { Name = "FX", MarketType = MarketType.FX };
            session.CommitChanges();
            // IsDefaultForCurrentUser asks CurrentUserObjectId(), registered for the signed-in user
            // (DataLayerFactory.RegisterUserFunction, whose type initializer reads hidden strings).
            DevExpress.Data.Filtering.CriteriaOperator.RegisterCustomFunction(new CurrentUserIdFunction(user.TypeSafeUserObjectID));

            UserManager.SetDefaultMarket(user, asx);
            UserManager.SetDefaultMarket(user, fx);
            Assert.True(asx.IsDefaultForCurrentUser);
            Assert.True(fx.IsDefaultForCurrentUser);
            UserManager.SetDefaultMarket(user, nyse);
            Assert.False(asx.IsDefaultForCurrentUser);
            Assert.Same(nyse, user.DefaultOrdinaryMarketObject);
            UserManager.ClearDefaultMarket(user, nyse);
            Assert.Null(user.DefaultOrdinaryMarketObject);
            Assert.Same(fx, user.DefaultFxMarketObject);
        }

        // Trading-hours template and period windows: a market's open hours are its
        // template's periods, as the data feeds read them (MarketInfo). (The template and period
        // validators stop at their hidden captions.)
        [Fact]
        public void TradingHoursPeriodGivesTheMarketItsOpenHours()
        {
            var unitOfWork = NewStore().GetUnitOfWork();
            var template = new MarketTradingHoursTemplateObject(unitOfWork) { Name = "Weekdays", TimeZoneID = "UTC" };
            template.MarketTradingHoursPeriodObjects.Add(new MarketTradingHoursPeriodObject(unitOfWork)
            {
                StartDayOfWeek = DayOfWeek.Monday, StartTime = new TimeSpan(10, 0, 0),
                EndDayOfWeek = DayOfWeek.Friday, EndTime = new TimeSpan(16, 0, 0)
            });
            var market = new MarketObject(unitOfWork) { Name = "ASX", MarketTradingHoursTemplateObject = template };

            var hours = Assert.Single(new PortfolioManager.Core.MarketInfo(market).MarketTradingHours);
            Assert.True(hours.ContainsTime(new DateTime(2024, 5, 15, 12, 0, 0)));   // Wednesday
            Assert.True(hours.ContainsTime(new DateTime(2024, 5, 17, 16, 0, 0)));   // Friday, at the close
            Assert.False(hours.ContainsTime(new DateTime(2024, 5, 13, 9, 59, 0)));  // Monday, before the open
            Assert.False(hours.ContainsTime(new DateTime(2024, 5, 18, 12, 0, 0)));  // Saturday
        }

        // Instrument formula Details (ObjectEditorWindow). Each output field's row holds a
        // saved value of the user for each parameter of the field's formula, a new one seeded from
        // the parameter's default; what the user saves there is what the field's formula is given
        // (AlertFormulaResolver, as FormulaRunner reads it). (WatchItemFactory's row list stops at a
        // hidden string as each row is added, ObservableList's change notice, so the test builds
        // the row's values as it does; Save stops at the saved values' hidden rule sets.)
        [Fact]
        public void InstrumentFormulaParametersGiveEachOutputFieldTheUsersSavedValue()
        {
            var unitOfWork = NewStore().GetUnitOfWork();
            var user = CreateUser(unitOfWork);
            var formula = new FormulaObject(unitOfWork) { Name = "Momentum" };
            var days = new IntegerParameterObject(unitOfWork) { Name = "days", DefaultValue = 5, FormulaObject = formula };
            var field = new OutputFieldFormulaObject(unitOfWork) { Name = "Trend", FormulaObject = formula };

            var saved = Assert.IsType<IntegerSavedValueObject>(Assert.Single(new SavedValueBuilder(user, field).SavedValueObjects));
            Assert.Equal(5, saved.Value);
            saved.Value = 20;

            // Opening the window again finds the same saved value rather than adding another.
            Assert.Same(saved, Assert.Single(new SavedValueBuilder(user, field).SavedValueObjects));
            Assert.Equal(20, AlertFormulaResolver.ResolveIntegerFromOutputField(user, days, field));
        }

        // Ticker quotes. A ticker's quote store holds one quote a date; quotes read from
        // the file are dropped on refresh while new ones wait to be saved. The file itself stops
        // at its path (AppSettingsStore and PathValidator read hidden strings), so the test gives
        // the store the file's reader, as TickerOHLCVData gives it TickerDataStore's.
        [Fact]
        public void TickerQuotesAreHeldOneADateAndStoredOnesAreDroppedOnRefresh()
        {
            var unitOfWork = NewStore().GetUnitOfWork();
            var ticker = new StockTickerObject(unitOfWork) { Symbol = "BHP" };
            var day = new DateTime(2024, 5, 15);
            var stored = new List<IOpenInterestQuote>
            {
                new EndOfDayQuote(40, 39, 41, 38, 1000, 0, day.AddDays(-1), 0, 0, QuoteStatus.InDatabase),
                new EndOfDayQuote(41, 40, 42, 39, 1200, 0, day, 0, 0, QuoteStatus.InDatabase)
            };
            var quotes = new QuoteCache<IOpenInterestQuote>(ticker.TypeSafeTickerBaseObjectID, 10,
                (key, count) => stored.Take(count), (key, count) => new DateRange(stored.First().DateTime, stored.Last().DateTime));

            Assert.Equal(41d, quotes.GetLatestQuote().Value.Close);
            quotes.Add(new EndOfDayQuote(43, 41, 44, 40, 900, 0, day, 0, 0, QuoteStatus.New));
            quotes.Add(new EndOfDayQuote(44, 43, 45, 42, 800, 0, day.AddDays(1), 0, 0, QuoteStatus.New));
            Assert.Equal(3, quotes.GetPage().GetQuotes().Count);
            Assert.Equal(43d, quotes.GetPage().GetQuotes()[1].Close);

            quotes.Refresh();
            Assert.Equal(new[] { 43d, 44d }, quotes.GetPage().GetQuotes().Select(q => q.Close));
        }

        // Importing ticker symbols. The typed list is split at its commas, spaces and
        // repeats dropped, before the tickers are added (TickerRepository.AddTickers: Mono stop).
        [Fact]
        public void ImportedTickerSymbolsAreSplitAtCommasWithoutSpacesOrRepeats()
        {
            Assert.Equal(new[] { "BHP", "CBA", "EURUSD=X" }, StaWindowHelper.ParseDelimitedValues("BHP, CBA,EURUSD=X, BHP"));
            Assert.Throws<FormatException>(() => StaWindowHelper.ParseDelimitedValues("BHP,,CBA"));
        }

        // Currencies, conversion maps, calculator. A map is found by its pair in that
        // direction only. (Its formula runs in CurrencyConverter3, which builds a FormulaRunner:
        // stop.)
        [Fact]
        public void ConversionMapIsFoundByItsPairInThatDirection()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var aud = new CurrencyObject(unitOfWork) { Code = "AUD", Name = "Australian Dollar" };
            var usd = new CurrencyObject(unitOfWork) { Code = "USD", Name = "US Dollar" };
            var formula = new FormulaObject(unitOfWork) { Name = "AUD to USD", Code = "sourceMarketPrice * 0.73" };
            new CurrencyConversionMapObject(unitOfWork) { SourceCurrencyObject = aud, TargetCurrencyObject = usd, CurrencyConversionFormulaObject = formula };
            session.CommitChanges();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            CurrencyConversionMapObject map;
            Assert.False(CurrencyConversionMapProvider.TryFindByCurrencyPair(reader, false, "USD", "AUD", out map));
            Assert.True(CurrencyConversionMapProvider.TryFindByCurrencyPair(reader, false, "AUD", "USD", out map));
            Assert.Equal("AUD to USD", map.CurrencyConversionFormulaObject.Name);
        }

        // A formula's currency function finds the currency by its code.
        [Fact]
        public void CurrencyFunctionFindsTheCurrencyByItsCode()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var user = CreateUser(unitOfWork);
            new CurrencyObject(unitOfWork) { Code = "USD", Name = "US Dollar" };
            session.CommitChanges();

            var state = new PortfolioViewsTests.State(new LazyDataContext(user.TypeSafeUserObjectID, session, false));
            Assert.Equal("USD", CurrencyLookupFunction.Evaluate(state, "USD").Code);
            Assert.Throws<Exception>(() => CurrencyLookupFunction.Evaluate(state, "US Dollar"));
        }

        // Watch lists: a watch list shows the tickers its symbols name in their market,
        // whatever the symbol's case, and nothing of another list or market.
        [Fact]
        public void WatchListShowsTheTickersOfItsSymbolsInTheirMarkets()
        {
            var unitOfWork = NewStore().GetUnitOfWork();
            var nyse = new MarketObject(unitOfWork) { Name = "NYSE" };
            var asx = new MarketObject(unitOfWork) { Name = "ASX" };
            var ibm = new StockTickerObject(unitOfWork) { Symbol = "IBM", MarketObject = nyse };
            new StockTickerObject(unitOfWork) { Symbol = "IBM", MarketObject = asx };
            var bhp = new StockTickerObject(unitOfWork) { Symbol = "BHP", MarketObject = asx };
            var tech = new WatchListObject(unitOfWork) { Name = "Tech" };
            var miners = new WatchListObject(unitOfWork) { Name = "Miners" };
            new SymbolObject(unitOfWork) { TickerSymbol = "ibm", MarketObject = nyse, WatchListObject = tech };
            new SymbolObject(unitOfWork) { TickerSymbol = "BHP", MarketObject = asx, WatchListObject = miners };
            unitOfWork.CommitChanges();

            Assert.Same(ibm, Assert.Single(TickerRepository.GetWatchListTickers(false, tech)));
            Assert.Same(bhp, Assert.Single(TickerRepository.GetWatchListTickers(false, miners)));
        }
    }
}
