using System;
using System.Data;
using System.Globalization;
using System.Linq;
using CsvHelper.Configuration;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using Xunit;

namespace PortfolioManager.Tests
{
    /// <summary>
    /// Recording, closing, editing and deleting trades, notes and expenses, the CSV
    /// import and its templates, stock splits and ticker changes. The windows can't run here, and
    /// under them the object repositories (DatabaseModelStore: CreateObject, and DeleteItem, the
    /// deferred delete) listen through WPF's WeakEventManager, which Mono lacks; the validators,
    /// the brokerage expense parameters (CurrencyRowEnricher) and the import's keyword parsing read
    /// hidden strings. So the tests take the session the windows save through (LazyDataContext over
    /// a SessionCommitter on the in-memory store) and the code the windows call beneath those stops.
    /// </summary>
    public class TradesTests
    {
        private readonly SessionCommitter session;
        private readonly UnitOfWork uow;
        private readonly UserObject user;
        private readonly CurrencyObject aud;
        private readonly AccountObject account;
        private readonly StockTickerObject bhp;

        public TradesTests()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("trades-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            session = new SessionCommitter(false);
            uow = session.GetUnitOfWork();
            aud = new CurrencyObject(uow) { Code = "AUD", Name = "Australian Dollar" };
            user = new UserObject(uow) { Name = "Owner", CurrencyObject = aud };
            account = new AccountObject(uow) { Name = "Broker", UserObject = user, CurrencyObject = aud };
            bhp = Stock("BHP");
            session.CommitChanges();
        }

        private StockTickerObject Stock(string symbol)
        {
            var market = new MarketObject(uow) { Name = "ASX " + symbol, CurrencyObject = aud };
            return new StockTickerObject(uow) { Symbol = symbol, MarketObject = market };
        }

        /// <summary>
        /// A new open trade as OpenTradeQueryBuilder's factories start it (long, owned by the user,
        /// one quantity row, conversion rate 1), with the values the entry window binds.
        /// </summary>
        private static T Open<T>(T trade, UserObject owner, AccountObject account, TickerBaseObject ticker, DateTime date, decimal quantity, decimal price)
            where T : OpenTradeBaseObject
        {
            trade.UserObject = owner;
            trade.PositionType = PositionType.Long;
            trade.AccountObject = account;
            trade.TickerBaseObject = ticker;
            trade.TransactionDateTime = date;
            trade.OpenTradeQuantityObjects.Add(new OpenTradeQuantityObject(trade.UnitOfWork) { Quantity = quantity, Price = price });
            trade.CurrencyConversionRateObject = new CurrencyConversionRateObject(trade.UnitOfWork) { ConversionRate = 1m };
            return trade;
        }

        private OpenShareTradeObject OpenShare(StockTickerObject ticker, DateTime date, decimal quantity, decimal price, UserObject owner = null)
        {
            return Open(new OpenShareTradeObject(uow), owner ?? user, account, ticker, date, quantity, price);
        }

        private void Sell(OpenTradeQuantityObject lot, decimal quantity, DateTime date)
        {
            var close = new CloseShareTradeObject(uow) { UserObject = user, TickerBaseObject = lot.OpenTradeBaseObject.TickerBaseObject, TransactionDateTime = date };
            lot.CloseTradeQuantityObjects.Add(new CloseTradeQuantityObject(uow) { Quantity = quantity, CloseTradeBaseObject = close });
        }

        private static LazyDataContext NewContext(UserObject owner)
        {
            // As TradeWindowOpener and the list pages open a trade: a context of their own on the
            // signed-in user.
            return new LazyDataContext(owner.TypeSafeUserObjectID, false, false);
        }

        // The share entry window fills its currency state from the trade (the ticker's and
        // the account's currency), the rules then leave the conversion rate off for one currency,
        // and Save commits the session's unit of work; the edit path finds the trade again by key.
        // Stops: the repository's CreateObject (WeakEventManager), the validator and the expense
        // parameters (hidden strings).
        [Fact]
        public void AnOpeningShareTradeIsSavedOnTheWindowsSessionAndFoundAgainForEditing()
        {
            var window = NewContext(user);
            var windowUow = window.GetSessionProvider().GetUnitOfWork();
            var trade = Open(new OpenShareTradeObject(windowUow), window.UserObject, windowUow.GetObjectByKey<AccountObject>(account.Oid),
                windowUow.GetObjectByKey<StockTickerObject>(bhp.Oid), new DateTime(2020, 1, 10), 100m, 12.5m);

            var currency = new TradeCurrencyViewModel();
            var entry = new TradeEntryState();
            TradeWindowHelper.UpdateTradeCurrencyState(currency.TradeState, trade);
            TradeUserInterfaceRules.UpdateUserInterfaceState(currency, entry);
            Assert.Equal("AUD", currency.TradeState.CurrencyObject.Code);
            Assert.Same(currency.TradeState.CurrencyObject, currency.TradeState.AccountCurrencyObject);
            Assert.False(entry.TradeUserInterfaceState.IsCurrencyConversionRateEnabled);

            windowUow.CommitChanges();

            OpenTradeBaseObject stored;
            Assert.True(NewContext(user).TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out stored));
            var share = Assert.IsType<OpenShareTradeObject>(stored);
            Assert.Equal("BHP", share.TickerBaseObject.Symbol);
            Assert.Equal("Broker", share.AccountObject.Name);
            Assert.Equal(100m, share.CurrentOpenTradeQuantityObject.Quantity);
            Assert.Equal(12.5m, share.CurrentOpenTradeQuantityObject.Price);
            Assert.Equal(InstrumentType.Share, share.InstrumentType);
        }

        // A forex trade in an AUD account on EUR/USD takes the pair's term currency as its
        // trade currency, so the window offers the conversion rate; lot size and margin are kept.
        [Fact]
        public void AnOpeningForexTradeInAnotherCurrencyOffersTheConversionRateAndKeepsItsLots()
        {
            var usd = new CurrencyObject(uow) { Code = "USD", Name = "US Dollar" };
            var eur = new CurrencyObject(uow) { Code = "EUR", Name = "Euro" };
            var pair = new CurrencyPairTickerObject(uow) { Symbol = "EURUSD", BaseCurrencyObject = eur, TermCurrencyObject = usd };
            var trade = Open(new OpenForexTradeObject(uow) { LotSize = 100000m, IsFixedMargin = false, LeverageOrMarginPerContract = 50m },
                user, account, pair, new DateTime(2020, 2, 3), 2m, 1.1050m);

            var currency = new TradeCurrencyViewModel();
            var entry = new TradeEntryState();
            TradeWindowHelper.UpdateTradeCurrencyState(currency.TradeState, trade);
            TradeUserInterfaceRules.UpdateUserInterfaceState(currency, entry);
            Assert.Equal("USD", currency.TradeState.CurrencyObject.Code);
            Assert.Equal("AUD", currency.TradeState.AccountCurrencyObject.Code);
            Assert.True(entry.TradeUserInterfaceState.IsCurrencyConversionRateEnabled);

            session.CommitChanges();

            OpenTradeBaseObject stored;
            Assert.True(NewContext(user).TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out stored));
            var forex = Assert.IsType<OpenForexTradeObject>(stored);
            Assert.Equal(InstrumentType.Forex, forex.InstrumentType);
            Assert.Equal(100000m, forex.LotSize);
            Assert.Equal(50m, forex.LeverageOrMarginPerContract);
            Assert.Equal("EURUSD", forex.TickerBaseObject.Symbol);
        }

        // The close window offers, as sell rows, the open lots of the sale's ticker opened
        // before the sale; the quantities given per lot become close quantity rows on those lots.
        // Stop: the window's UserSellQuantitiesList (and so CloseTradesRepository.ApplySellQuantities,
        // which takes it) watches its rows through weak property links (WeakEventManager); the
        // rows themselves and the lots' sold figures run.
        [Fact]
        public void ASaleOfferedTwoLotsIsAssignedToBothOfThem()
        {
            var first = OpenShare(bhp, new DateTime(2020, 1, 1), 100m, 10m);
            var second = OpenShare(bhp, new DateTime(2020, 2, 1), 50m, 11m);
            OpenShare(Stock("RIO"), new DateTime(2020, 1, 5), 10m, 80m);
            OpenShare(bhp, new DateTime(2020, 6, 1), 70m, 12m);
            session.CommitChanges();
            var sale = new CloseShareTradeObject(uow) { UserObject = user, TickerBaseObject = bhp, TransactionDateTime = new DateTime(2020, 3, 1) };

            var lots = OpenTradeQueryBuilder.GetOpenTrades(false, sale).OrderBy(t => t.TransactionDateTime).ToList();
            Assert.Equal(new OpenTradeBaseObject[] { first, second }, lots);

            var rows = lots.Select(t => new NewUserSellQuantity(null, t.CurrentOpenTradeQuantityObject, 0m)).ToList();
            rows[0].QuantityToSell = 100m;
            rows[1].QuantityToSell = 20m;
            Assert.Equal(new[] { 100m, 20m }, rows.Select(r => r.ProjectedQuantitySold));
            Assert.Equal(new decimal?[] { 10m, 11m }, rows.Select(r => r.Price.Value));

            foreach (var row in rows)
            {
                row.OpenTradeQuantityObject.CloseTradeQuantityObjects.Add(new CloseTradeQuantityObject(uow) { Quantity = row.QuantityToSell, CloseTradeBaseObject = sale });
            }
            session.CommitChanges();

            Assert.Equal(120m, sale.CloseTradeQuantityObjects.Sum(q => q.Quantity));
            Assert.Equal(OpenTradeSoldStatus.Sold, first.CurrentOpenTradeQuantityObject.SoldStatus);
            Assert.Equal(30m, second.CurrentOpenTradeQuantityObject.QuantityUnsold);
            Assert.False(TradeWindowHelper.AreAllOpenTradeQuantitiesClosed(first));
            // A later sale is offered only the lot with shares left (and the trade opened since).
            var later = new CloseShareTradeObject(uow) { UserObject = user, TickerBaseObject = bhp, TransactionDateTime = new DateTime(2020, 7, 1) };
            Assert.DoesNotContain(first, OpenTradeQueryBuilder.GetOpenTrades(false, later));
            Assert.Contains(second, OpenTradeQueryBuilder.GetOpenTrades(false, later));
        }

        // The editor loads the trade in a context of its own and saves through its
        // unit of work; a delete marks the trade deleted (DatabaseModelStore.DeleteItem is
        // DeleteFromSession) and TradeWindowOpener.DeleteOpenTrade's commit (the session
        // provider's CommitChanges) removes it with its aggregated rows. Stop: the repositories themselves
        // (WeakEventManager).
        [Fact]
        public void AnEditedTradeIsSavedAndADeletedOneIsGoneAfterTheCommit()
        {
            var trade = OpenShare(bhp, new DateTime(2020, 1, 1), 100m, 10m);
            session.CommitChanges();

            var editor = NewContext(user);
            OpenTradeBaseObject edited;
            Assert.True(editor.TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out edited));
            edited.CurrentOpenTradeQuantityObject.Price = 10.25m;
            edited.CurrentOpenTradeQuantityObject.Quantity = 120m;
            editor.GetSessionProvider().GetUnitOfWork().CommitChanges();

            var deleter = NewContext(user);
            OpenTradeBaseObject deleted;
            Assert.True(deleter.TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out deleted));
            Assert.Equal(10.25m, deleted.CurrentOpenTradeQuantityObject.Price);
            Assert.Equal(120m, deleted.CurrentOpenTradeQuantityObject.Quantity);
            var quantityRow = deleted.CurrentOpenTradeQuantityObject.Oid;

            deleted.DeleteFromSession();
            Assert.True(deleted.IsDeleted);
            deleter.GetSessionProvider().CommitChanges();

            var reader = NewContext(user);
            OpenTradeBaseObject gone;
            Assert.False(reader.TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out gone));
            Assert.Null(reader.GetSessionProvider().GetUnitOfWork().GetObjectByKey<OpenTradeQuantityObject>(quantityRow));
        }

        // An expense made as the trade's expense list makes it is saved with the trade;
        // the expense delete (DeleteItem) leaves the trade. The Review step refuses expenses that
        // share a name. Stops: the list's factory reads the default expense name (hidden string)
        // and lives in a repository (WeakEventManager); every TradingNoteObject setter names its
        // property through a hidden string, so no note can be made here.
        [Fact]
        public void AnExpenseIsSavedWithTheTradeAndCanBeDeleted()
        {
            var trade = OpenShare(bhp, new DateTime(2020, 1, 1), 100m, 10m);
            var expense = new TradeExpenseObject(uow)
            {
                UserObject = user,
                OpenTradeBaseObject = trade,
                TradeExpenseOwnerType = TradeExpenseOwnerType.OpenTrade,
                Name = "Brokerage",
                TradeExpenseType = TradeExpenseType.Brokerage,
                TransactionDateTime = trade.TransactionDateTime,
                AccountObject = account,
                CurrencyObject = aud,
                Amount = 19.95m,
            };
            session.CommitChanges();

            var reader = NewContext(user);
            OpenTradeBaseObject stored;
            Assert.True(reader.TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out stored));
            Assert.Equal(19.95m, Assert.Single(stored.TradeExpenseObjects).Amount);

            Assert.False(TradeWindowHelper.HasDuplicateExpenseNames(stored.TradeExpenseObjects));
            Assert.True(TradeWindowHelper.HasDuplicateExpenseNames(stored.TradeExpenseObjects.Concat(new[] { new TradeExpenseObject(uow) { Name = "Brokerage" } })));

            Assert.Single(stored.TradeExpenseObjects).DeleteFromSession();
            reader.GetSessionProvider().CommitChanges();

            Assert.True(NewContext(user).TryGetObject((ModelKey<OpenTradeBaseObject>)trade.Oid, out stored));
            Assert.Empty(stored.TradeExpenseObjects);
        }

        // Page 1 of the import wizard reads the text with the chosen template's settings
        // (header, delimiter, quote) and keys the template's preprocessed columns by the table's
        // column names, by name or by position; a record the parser can't read fails the whole
        // load. Stops: ColumnMapper.MapColumns builds its parameter pattern from hidden strings
        // (as do the preprocessing variable and TradeRowImporter's keywords); Page1Model's plug-in
        // list loads PresentationFramework; the Finish writer works on the repositories
        // (WeakEventManager).
        [Fact]
        public void TwoRowsLoadWithTheTemplatesSettingsAndABadRowFailsTheLoad()
        {
            var template = new CsvDataTemplateObject(uow) { Name = "Broker export", Delimiter = ";", HasHeaderRecord = true, AllowComments = false };
            template.CsvDataColumnObjects.Add(new CsvDataColumnObject(uow) { UseColumnName = true, ColumnName = "Code", FieldType = FieldType.Symbol, PreprocessValues = true, PreprocessingCode = "code" });
            template.CsvDataColumnObjects.Add(new CsvDataColumnObject(uow) { UseColumnName = false, ColumnIndex = 1, FieldType = FieldType.Quantity, PreprocessValues = true, PreprocessingCode = "code" });
            template.CsvDataColumnObjects.Add(new CsvDataColumnObject(uow) { UseColumnName = false, ColumnIndex = 7, FieldType = FieldType.Note, PreprocessValues = true, PreprocessingCode = "code" });
            template.CsvDataColumnObjects.Add(new CsvDataColumnObject(uow) { UseColumnName = true, ColumnName = "Unit Price", FieldType = FieldType.Price });

            // As ImportTransactionWindow.LoadCsvAsync builds the reader's configuration.
            var configuration = new Configuration
            {
                CultureInfo = CultureInfo.InvariantCulture,
                AllowComments = true,
                IgnoreBlankLines = true,
                ShouldSkipRecord = record => Array.TrueForAll(record, string.IsNullOrEmpty),
                TrimOptions = TrimOptions.Trim,
                HasHeaderRecord = true,
            };
            configuration.HasHeaderRecord = template.HasHeaderRecord;
            configuration.AllowComments = template.AllowComments;
            configuration.Comment = template.Comment;
            configuration.Delimiter = template.Delimiter;
            configuration.Quote = template.Quote;
            configuration.IgnoreQuotes = template.IgnoreQuotes;

            const string text = "Code;Volume;Unit Price\r\nbhp;100;12.50\r\n#rio;50;80\r\n";
            EvaluationResult<DataTable> table = CsvImportService.ParseCsv(text, configuration);
            Assert.Equal(ResultState.Success, table.GetKind());
            Assert.Equal(2, table.Value.Rows.Count);
            // Comments are off in this template, so the second line is a record.
            Assert.Equal(new object[] { "#rio", "50", "80" }, table.Value.Rows[1].ItemArray);

            var preprocessed = ColumnMapper2.BuildColumnMap(table.Value, template.CsvDataColumnObjects);
            Assert.Equal(new[] { "Code", "Volume" }, preprocessed.Keys);
            Assert.Equal(FieldType.Quantity, preprocessed["Volume"].FieldType);

            EvaluationResult<DataTable> bad = CsvImportService.ParseCsv(text + "bhp;10;12.50;extra\r\n", configuration);
            Assert.Equal(ResultState.Failure, bad.GetKind());
        }

        // The Stock Splits window's OK (after its validator, a hidden-string stop) runs
        // OpenTradeQueryBuilder.ApplyStockSplit: the user's trades of that stock opened before the
        // effective date get a split row with the unsold shares scaled and the price divided;
        // later trades, other stocks and other users' trades stay as they were.
        [Fact]
        public void AStockSplitScalesTheUnsoldSharesOfEarlierTrades()
        {
            var partlySold = OpenShare(bhp, new DateTime(2020, 1, 1), 100m, 10m);
            Sell(partlySold.CurrentOpenTradeQuantityObject, 40m, new DateTime(2020, 2, 1));
            var later = OpenShare(bhp, new DateTime(2020, 6, 1), 10m, 5m);
            var otherStock = OpenShare(Stock("RIO"), new DateTime(2020, 1, 1), 10m, 80m);
            var otherUser = OpenShare(bhp, new DateTime(2020, 1, 1), 10m, 10m, new UserObject(uow) { Name = "Other" });
            session.CommitChanges();

            OpenTradeQueryBuilder.ApplyStockSplit(user.TypeSafeUserObjectID, bhp, new DateTime(2020, 3, 1), 1m, 2m, RoundingType.Down, false);

            var reader = new SessionCommitter(false).GetUnitOfWork();
            var split = Assert.IsType<OpenTradeSplitQuantityObject>(reader.GetObjectByKey<OpenShareTradeObject>(partlySold.Oid).CurrentOpenTradeQuantityObject);
            Assert.Equal(120m, split.Quantity);
            Assert.Equal(5m, split.Price);
            Assert.Equal(80m, split.QuantitySoldPreviouslyWithPendingExcluded);
            Assert.Equal(new DateTime(2020, 3, 1), split.EffectiveDateTime);
            Assert.Equal(2, reader.GetObjectByKey<OpenShareTradeObject>(partlySold.Oid).OpenTradeQuantityObjects.Count);
            foreach (var untouched in new[] { later, otherStock, otherUser })
            {
                Assert.Single(reader.GetObjectByKey<OpenShareTradeObject>(untouched.Oid).OpenTradeQuantityObjects);
            }
        }

        // The Corporate Actions window's OK runs AssignTickerToOpenTrades, then
        // AssignTickerToCloseTrades: trades of the old ticker from the effective date on move to
        // the new one; earlier trades stay; "all users" moves other users' trades too.
        [Fact]
        public void ATickerChangeMovesOpenAndClosedTradesFromTheEffectiveDate()
        {
            var renamed = Stock("BHPL");
            var before = OpenShare(bhp, new DateTime(2020, 1, 1), 10m, 10m);
            var after = OpenShare(bhp, new DateTime(2020, 5, 1), 10m, 10m);
            Sell(after.CurrentOpenTradeQuantityObject, 5m, new DateTime(2020, 6, 1));
            var otherUser = OpenShare(bhp, new DateTime(2020, 5, 1), 10m, 10m, new UserObject(uow) { Name = "Other" });
            session.CommitChanges();
            var effective = new DateTime(2020, 4, 1);

            OpenTradeQueryBuilder.AssignTickerToOpenTrades(user.TypeSafeUserObjectID, bhp, renamed, effective, false);
            CloseTradesRepository.AssignTickerToCloseTrades(user.TypeSafeUserObjectID, bhp, renamed, effective, false);

            var reader = new SessionCommitter(false).GetUnitOfWork();
            Assert.Equal("BHP", reader.GetObjectByKey<OpenShareTradeObject>(before.Oid).TickerBaseObject.Symbol);
            var moved = reader.GetObjectByKey<OpenShareTradeObject>(after.Oid);
            Assert.Equal("BHPL", moved.TickerBaseObject.Symbol);
            Assert.Equal("BHPL", moved.CurrentOpenTradeQuantityObject.CloseTradeQuantityObjects.Single().CloseTradeBaseObject.TickerBaseObject.Symbol);
            Assert.Equal("BHP", reader.GetObjectByKey<OpenShareTradeObject>(otherUser.Oid).TickerBaseObject.Symbol);

            OpenTradeQueryBuilder.AssignTickerToOpenTrades(user.TypeSafeUserObjectID, bhp, renamed, effective, true);
            Assert.Equal("BHPL", new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<OpenShareTradeObject>(otherUser.Oid).TickerBaseObject.Symbol);
        }

        // The split row's quantity follows its rounding: a 3-for-2 split of 25 shares gives 37.5,
        // kept whole down (37, fraction .5 remembered), up (38) or not at all; the sell limits
        // undo the rounding, so the row before the split may still sell all its 25 shares.
        [Theory]
        [InlineData(RoundingType.Down, 37)]
        [InlineData(RoundingType.Up, 38)]
        [InlineData(RoundingType.None, 37.5)]
        public void SplitRoundingKeepsTheFractionForTheSellLimits(RoundingType rounding, double quantity)
        {
            var trade = OpenShare(bhp, new DateTime(2020, 1, 1), 25m, 9m);
            session.CommitChanges();

            OpenTradeQueryBuilder.ApplyStockSplit(user.TypeSafeUserObjectID, bhp, new DateTime(2020, 3, 1), 2m, 3m, rounding, false);

            var rows = new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<OpenShareTradeObject>(trade.Oid).OpenTradeQuantityObjects.OrderBy(q => q.Order).ToList();
            var split = Assert.IsType<OpenTradeSplitQuantityObject>(rows[1]);
            Assert.Equal((decimal)quantity, split.Quantity);
            Assert.Equal(0.5m, split.FractionalQuantity);
            Assert.Equal(6m, split.Price);
            Assert.Equal((decimal)quantity, split.MaxSoldQuantityAllowed);
            Assert.Equal(25m, rows[0].MaxSoldQuantityAllowed);
        }

        // Sell rows leave out what was already sold: a new row counts the lot's sold total, an
        // edit row of an existing sale leaves that sale's own quantity out of it.
        [Fact]
        public void SellRowsCountWhatIsSoldWithoutTheSaleBeingEdited()
        {
            var trade = OpenShare(bhp, new DateTime(2020, 1, 1), 100m, 10m);
            var lot = trade.CurrentOpenTradeQuantityObject;
            Sell(lot, 30m, new DateTime(2020, 2, 1));
            Sell(lot, 20m, new DateTime(2020, 3, 1));

            var newRow = new NewUserSellQuantity(null, lot, 10m);
            var editRow = new EditUserSellQuantity(null, lot, lot.CloseTradeQuantityObjects[1]);

            Assert.Equal(50m, newRow.QuantitySold);
            Assert.Equal(60m, newRow.ProjectedQuantitySold);
            Assert.Equal(20m, editRow.QuantityToSell);
            Assert.Equal(30m, editRow.QuantitySold);
            Assert.Equal(50m, editRow.ProjectedQuantitySold);
        }
    }
}
