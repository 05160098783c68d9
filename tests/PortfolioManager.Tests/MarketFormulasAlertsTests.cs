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
    // Jobs 66-81: markets and trading hours, formulas and their parameters and testing data,
    // ticker quotes, currencies and conversion maps, watch lists, alerts. Each test works on its own
    // in-memory store, on the session's unit of work beneath the repositories (see ModelTests).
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

        /// <summary>
        /// Runs formula code with the variables FormulaRunner gives it: each parameter's default,
        /// then the run's own values (testing data, a conversion's amount, an alert's row).
        /// </summary>
        private static EvaluationResult<FormulaValue> Run(FormulaObject formula, IReadOnlyDictionary<string, object> values)
        {
            var engine = new FormulaEngine();
            foreach (var parameter in formula.ParameterObjects)
                engine.AddTemporaryVariable(parameter.Name, parameter.DefaultValueAsObject);
            foreach (var value in values)
                engine.AddTemporaryVariable(value.Key, value.Value);
            return RequestHelper.Execute(engine, formula.Code);
        }

        // Job 69 (markets window: set/clear default, delete). The default is kept per market type;
        // a deleted market is only marked and is purged at the next start. (MarketObjectCache's
        // MarkForDeletion also marks the market's tickers through a ticker repository: Mono stop.)
        [Fact]
        public void MarketDefaultIsSetAndClearedPerTypeAndAMarkedMarketIsPurged()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var user = CreateUser(unitOfWork);
            var asx = new MarketObject(unitOfWork) { Name = "ASX", MarketType = MarketType.Ordinary };
            var nyse = new MarketObject(unitOfWork) { Name = "NYSE", MarketType = MarketType.Ordinary };
            var fx = new MarketObject(unitOfWork) { Name = "FX", MarketType = MarketType.FX };
            session.Reload();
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

            asx.MarkedForDeletion = true;
            session.Reload();
            MarketObjectCache.DeleteMarkedMarkets();

            var names = new XPQuery<MarketObject>(new SessionCommitter(false).GetUnitOfWork()).Select(m => m.Name).ToList();
            Assert.Equal(new[] { "FX", "NYSE" }, names.OrderBy(n => n));
        }

        // Job 70 (trading-hours template and period windows): a market's open hours are its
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

        // The rule beneath: a period may run across the week's end (Friday night to Monday night);
        // its days wrap from Saturday to Sunday.
        [Fact]
        public void TradingHoursPeriodMayRunAcrossTheWeeksEnd()
        {
            var unitOfWork = NewStore().GetUnitOfWork();
            var period = new MarketTradingHoursPeriodObject(unitOfWork)
            {
                StartDayOfWeek = DayOfWeek.Friday, StartTime = new TimeSpan(22, 0, 0),
                EndDayOfWeek = DayOfWeek.Monday, EndTime = new TimeSpan(2, 0, 0)
            };

            var hours = period.ToWeeklyTimeRange();
            Assert.True(hours.IsValid());
            Assert.True(hours.ContainsTime(new DateTime(2024, 5, 18, 12, 0, 0)));   // Saturday
            Assert.True(hours.ContainsTime(new DateTime(2024, 5, 20, 1, 0, 0)));    // Monday night
            Assert.False(hours.ContainsTime(new DateTime(2024, 5, 20, 3, 0, 0)));   // Monday, after the end
            Assert.False(hours.ContainsTime(new DateTime(2024, 5, 15, 12, 0, 0)));  // Wednesday
        }

        // Jobs 71/72 (instrument formula with its output field formula, parameters and testing
        // data). FormulaRunner stops at DomainCatalog's hidden strings, so the output field's
        // formula runs on the engine with the variables FormulaRunner.Evaluate(testingData) gives
        // it: the parameters' defaults, then the testing values. (Export writes the output fields
        // under hidden element names: stop.)
        [Fact]
        public void InstrumentFormulaWithTwoParametersRunsOnTestingData()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var formula = new FormulaObject(unitOfWork) { Name = "Stop", Code = "close * (1 - percent / 100) - offset" };
            formula.ParameterObjects.Add(new DecimalParameterObject(unitOfWork) { Name = "percent", DefaultValue = 5m });
            formula.ParameterObjects.Add(new DoubleParameterObject(unitOfWork) { Name = "offset", DefaultValue = 0.5 });
            var instrument = new InstrumentFormulaObject(unitOfWork) { Name = "Shares" };
            instrument.OutputFieldFormulaObjects.Add(new OutputFieldFormulaObject(unitOfWork) { Name = "StopPrice", FormulaObject = formula, IsEnabled = true });
            var testingData = new TestingDataObject(unitOfWork) { Name = "Close at 40" };
            new DecimalTestingValueObject(unitOfWork) { Name = "close", Value = 40m, TestingDataObject = testingData };
            session.Reload();

            // (TestingDataObject.TestingValueObjects names its association with a hidden string, so
            // its values are read from their side.)
            var values = new XPQuery<TestingValueObject>(unitOfWork).Where(v => v.TestingDataObject == testingData).ToDictionary(v => v.Name, v => v.ValueAsObject);
            var result = Run(instrument.OutputFieldFormulaObjects.Single().FormulaObject, values);
            Assert.Equal(ResultState.Success, result.GetKind());
            Assert.Equal(37.5m, result.Value.AsDecimal());
        }

        // Job 71: a formula with an error is reported by the engine with its line, as the formula
        // validator's check (FormulaLimitsProvider, whose limits stop at AppSettingsStore) and a
        // run report it.
        [Fact]
        public void FormulaWithASyntaxErrorIsReportedNotRun()
        {
            Exception error;
            Assert.False(new FormulaEngine().TryParse("var stop = close *\n(1 - ;", out error));
            Assert.Equal(2, Assert.IsType<ParseException>(error).Line);

            var unitOfWork = NewStore().GetUnitOfWork();
            var formula = new FormulaObject(unitOfWork) { Name = "Broken", Code = "close *" };
            var failed = Run(formula, new Dictionary<string, object> { { "close", 1m } });
            Assert.Equal(ResultState.Failure, failed.GetKind());
        }

        // Jobs 73/74 (ticker quotes). A ticker's quote store holds one quote a date; quotes read from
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

            var tick = new TickQuote(42.5, 100, 42.4, 200, 42.6, 300, 42.5, day.AddHours(10), 0, 0, QuoteStatus.New);
            var ticks = new QuoteCache<IQuote>(ticker.TypeSafeTickerBaseObjectID, 10, (key, count) => Enumerable.Empty<IQuote>(), (key, count) => new DateRange());
            ticks.Add(tick);
            Assert.Same(tick, ticks.GetLatestQuote().Value);
        }

        // Jobs 75-77 (currencies, conversion maps, calculator). A map is found by its pair in that
        // direction only; its formula converts at the rate the calculator gives (to / from; no
        // rate before an amount is entered). CurrencyConverter3 builds a FormulaRunner (stop), so
        // the formula runs on the engine with Convert's values.
        [Fact]
        public void ConversionMapIsFoundByItsPairAndConvertsAtTheCalculatorsRate()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var aud = new CurrencyObject(unitOfWork) { Code = "AUD", Name = "Australian Dollar" };
            var usd = new CurrencyObject(unitOfWork) { Code = "USD", Name = "US Dollar" };
            var rate = DecimalMath.SafeDivide(73m, 100m);
            Assert.Null(DecimalMath.SafeDivide(73m, 0m));
            var formula = new FormulaObject(unitOfWork) { Name = "AUD to USD", Code = "sourceMarketPrice * rate" };
            formula.ParameterObjects.Add(new DecimalParameterObject(unitOfWork) { Name = "rate", DefaultValue = rate.Value });
            new CurrencyConversionMapObject(unitOfWork) { SourceCurrencyObject = aud, TargetCurrencyObject = usd, CurrencyConversionFormulaObject = formula };
            session.Reload();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            CurrencyConversionMapObject map;
            Assert.False(CurrencyConversionMapProvider.TryFindByCurrencyPair(reader, false, "USD", "AUD", out map));
            Assert.True(CurrencyConversionMapProvider.TryFindByCurrencyPair(reader, false, "AUD", "USD", out map));
            var converted = Run(map.CurrencyConversionFormulaObject,
                new Dictionary<string, object> { { "sourceMarketPrice", 250m }, { "quoteDayOffset", 0m } });
            Assert.Equal(182.5m, converted.Value.AsDecimal());
        }

        // Job 78 (watch lists): a watch list shows the tickers its symbols name in their market,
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

        // Jobs 79-81 (alert definitions and the background evaluation). The condition's parameter
        // takes the user's saved value for this alert; the condition holds on one quote and not on
        // the other, and the hit is recorded as a result of the alert with the message formula's
        // text. (AlertScheduler's evaluation builds FormulaRunners and writes through the results
        // repository: both stops; its steps are followed here on the engine and the unit of work.)
        [Fact]
        public void AlertConditionHoldsOnOneQuoteAndItsResultIsRecorded()
        {
            var session = NewStore();
            var unitOfWork = session.GetUnitOfWork();
            var user = CreateUser(unitOfWork);
            var condition = new FormulaObject(unitOfWork) { Name = "Above limit", Code = "close > limit" };
            var limit = new IntegerParameterObject(unitOfWork) { Name = "limit", DefaultValue = 100 };
            condition.ParameterObjects.Add(limit);
            var message = new FormulaObject(unitOfWork) { Name = "Message", Code = "'BHP closed at ' + close" };
            var alert = new AlertObject(unitOfWork)
            {
                Name = "BHP high", UserObject = user, AlertType = AlertType.Trade, Active = true,
                ConditionFormulaObject = condition, MessageFormulaObject = message
            };
            new IntegerSavedValueObject(unitOfWork)
            {
                UserObject = user, IntegerParameterObject = limit, ConditionFormulaAlertObject = alert,
                SavedValueOwnerType = SavedValueOwnerType.ConditionFormulaAlert, Value = 42
            };
            session.Reload();

            var limitForAlert = AlertFormulaResolver.ResolveIntegerFromAlert(user, limit, alert, ValidationIssueKind.Condition);
            Assert.Equal(42, limitForAlert);
            foreach (var quote in new[] { new EndOfDayQuote(41, 40, 42, 39, 0, 0, DateTime.Today.AddDays(-1), 0, 0, QuoteStatus.InDatabase),
                                          new EndOfDayQuote(43, 41, 44, 40, 0, 0, DateTime.Today, 0, 0, QuoteStatus.InDatabase) })
            {
                var row = new Dictionary<string, object> { { "close", (decimal)quote.Close }, { "limit", limitForAlert } };
                var holds = Run(condition, row);
                Assert.True(holds.Value.IsBoolean());
                if (holds.Value.AsBoolean())
                    new AlertResultObject(unitOfWork) { AlertObject = alert, Message = Run(message, row).Value.AsString() };
            }
            session.Reload();

            var readAlert = new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<AlertObject>(alert.Oid);
            Assert.Equal("BHP closed at 43", Assert.Single(readAlert.AlertResultObjects).Message);
        }
    }
}
