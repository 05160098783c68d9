using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using FluentValidation;
using FluentValidation.Internal;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.UI.Window.Income.Common;
using Xunit;

namespace PortfolioManager.Tests
{
    // Dividends, reinvestment, trust distributions, accounts, trade groups, brokerage
    // formulas. Their windows and presenters stop before the session here: a view implementing
    // IDispatcherHost (SetCursor(Cursor), GetSelectionState's MessageBoxResult) needs WPF assemblies
    // Mono lacks, so no test view loads; the edit and delete commands check the selection through
    // ValidationHelper.ValidateRecord, whose texts are hidden strings; the lists and new commands
    // read the session's repositories (DatabaseModelStore, which needs WeakEventManager); the
    // editors' Save validates with validators whose rule sets and labels are hidden strings. So
    // each test builds what the windows' repositories build (their factories are quoted at each
    // step) and runs the program's own code beneath: the open quantity and open trades of the
    // income wizard, the assignment of income quantities, default account and brokerage, the
    // trade group lookups, the brokerage formula export, deferred deletion and the commit.
    public class IncomeAccountsTests
    {
        private static readonly DateTime ExDate = new DateTime(2020, 3, 15);

        private static SessionCommitter NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("income-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            return new SessionCommitter(false);
        }

        private static UserObject NewUser(UnitOfWork uow, string name)
        {
            var user = new UserObject(uow) { Name = name };
            user.CurrencyObject = new CurrencyObject(uow) { Code = "AUD", Name = "Australian Dollar" };
            return user;
        }

        private static StockTickerObject NewTicker(UnitOfWork uow, UserObject user)
        {
            var market = new MarketObject(uow) { Name = "ASX", CurrencyObject = user.CurrencyObject };
            return new StockTickerObject(uow) { Symbol = "BHP", MarketObject = market };
        }

        // As OpenTradeQueryBuilder starts a trade: long, one quantity row, a conversion rate of 1.
        private static OpenShareTradeObject Buy(UnitOfWork uow, UserObject user, StockTickerObject ticker, DateTime date, decimal quantity)
        {
            var trade = new OpenShareTradeObject(uow) { UserObject = user, PositionType = PositionType.Long, TickerBaseObject = ticker, TransactionDateTime = date };
            trade.OpenTradeQuantityObjects.Add(new OpenTradeQuantityObject(uow) { Quantity = quantity });
            trade.CurrencyConversionRateObject = new CurrencyConversionRateObject(uow) { ConversionRate = 1m };
            return trade;
        }

        // As PayoutCollection's factory makes a payout (source currency of the income's ticker, rate
        // 1) and PayoutAccountLinker sets it up: the user's default account, its currency the target.
        private static PayoutObject PayOut(UnitOfWork uow, IncomeBaseObject income, decimal amount)
        {
            var payout = new PayoutObject(uow) { IncomeBaseObject = income, Amount = amount };
            payout.CurrencyConversionRateObject = new CurrencyConversionRateObject(uow) { SourceCurrencyObject = income.StockTickerObject.CurrencyObject, ConversionRate = 1m };
            payout.AccountObject = income.UserObject.DefaultAccountObject;
            payout.CurrencyConversionRateObject.TargetCurrencyObject = payout.AccountObject.CurrencyObject;
            return payout;
        }

        // A dividend is paid on what the user holds of the ticker on the ex-date
        // (OpenTradeQueryBuilder.GetOpenQuantity, as the wizard's quantity button asks), the wizard
        // assigns that quantity to the open trades (GetOpenTrades, CreateAssignedQuantities) and the
        // payout goes to the user's default account. Trades bought after the ex-date or still pending
        // don't count.
        [Fact]
        public void DividendIsPaidOnTheHeldQuantityAndPaidOutToTheDefaultAccount()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var ticker = NewTicker(uow, user);
            var account = new AccountObject(uow) { Name = "Broker", UserObject = user, CurrencyObject = new CurrencyObject(uow) { Code = "USD", Name = "US Dollar" } };
            UserManager.SetDefaultAccount(user, account);
            Buy(uow, user, ticker, new DateTime(2020, 1, 10), 100m);
            Buy(uow, user, ticker, new DateTime(2020, 2, 1), 80m);
            Buy(uow, user, ticker, new DateTime(2020, 3, 20), 50m);
            Buy(uow, user, ticker, new DateTime(2020, 1, 5), 30m).IsPending = true;
            session.CommitChanges();

            var dividend = new DividendObject(uow) { UserObject = user, StockTickerObject = ticker, ExIncomeDate = ExDate, IncomePaymentDate = ExDate.AddDays(14), RatePerUnit = 0.5m, WithHoldingTax = 10m };
            dividend.Quantity = OpenTradeQueryBuilder.GetOpenQuantity(false, user, ticker, ExDate);
            Assert.Equal(180m, dividend.Quantity);

            var models = OpenTradeQueryBuilder.GetOpenTrades(false, user, ticker, ExDate, false)
                .Select(t => new AssignedIncomeQuantityModel(t, t.CurrentOpenTradeQuantityObject.QuantityUnsold)).ToList();
            IncomeCollectionViewModel<DividendObject, DividendObject>.CreateAssignedQuantities(uow, dividend, models);
            var payout = PayOut(uow, dividend, dividend.NetIncomeAmount);
            session.CommitChanges();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            var read = reader.GetObjectByKey<DividendObject>(dividend.Oid);
            Assert.Equal(new[] { 80m, 100m }, read.AssignedIncomeQuantityObjects.Select(a => a.Quantity).OrderBy(q => q).ToArray());
            Assert.True(read.IsPayedOut);
            var readPayout = Assert.Single(read.PayoutObjects);
            Assert.Equal(80m, readPayout.Amount);
            Assert.Equal("Broker", readPayout.AccountObject.Name);
            Assert.Equal("AUD", readPayout.CurrencyConversionRateObject.SourceCurrencyObject.Code);
            Assert.Equal("USD", readPayout.CurrencyConversionRateObject.TargetCurrencyObject.Code);
            Assert.Same(readPayout, Assert.Single(readPayout.AccountObject.PayoutObjects));
        }

        // A reinvestment is a share trade of the dividend's ticker bought with the income
        // (OpenTradeQueryBuilder's reinvestment factory). While the dividend is pending the trade is
        // not an open trade of the ticker; once final it is; removing it from the payout window (the
        // repository's deferred delete) leaves the dividend not reinvested.
        [Fact]
        public void ReinvestmentCountsOnceItsIncomeIsFinalAndItsDeleteIsCommitted()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var ticker = NewTicker(uow, user);
            Buy(uow, user, ticker, new DateTime(2020, 1, 10), 100m);
            var dividend = new DividendObject(uow) { UserObject = user, StockTickerObject = ticker, ExIncomeDate = ExDate, IsPending = true };
            var reinvestment = Buy(uow, user, dividend.StockTickerObject, ExDate.AddDays(14), 4m);
            reinvestment.TransactionType = OpenShareTradeTransactionType.IncomeReinvestment;
            reinvestment.IncomeBaseObject = dividend;
            session.CommitChanges();

            Assert.True(reinvestment.IsIncomeReinvestment);
            Assert.True(reinvestment.IsIncomePending);
            Assert.True(dividend.IsReinvested);
            var later = new DateTime(2020, 6, 1);
            Assert.Equal(100m, OpenTradeQueryBuilder.GetOpenQuantity(false, user, ticker, later));

            dividend.IsPending = false;
            session.CommitChanges();
            Assert.False(reinvestment.IsIncomePending);
            Assert.Equal(104m, OpenTradeQueryBuilder.GetOpenQuantity(false, user, ticker, later));

            reinvestment.DeleteFromSession();
            session.CommitChanges();
            var read = new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<DividendObject>(dividend.Oid);
            Assert.False(read.IsReinvested);
            Assert.Null(read.Session.GetObjectByKey<OpenShareTradeObject>(reinvestment.Oid));
        }

        // A trust distribution is recorded with its quantities assigned to open
        // trades; editing it (SyncAssignedQuantities) deletes an assignment set to zero, creates one
        // for a trade newly given a quantity and updates the others. The distribution's amounts
        // name their fields through hidden strings, so they are not set, and the distribution is
        // read in the session that saved it (loading it elsewhere sets them).
        [Fact]
        public void TrustDistributionAssignmentsFollowTheEditedQuantities()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var ticker = NewTicker(uow, user);
            UserManager.SetDefaultAccount(user, new AccountObject(uow) { Name = "Cash", UserObject = user, CurrencyObject = user.CurrencyObject });
            var first = Buy(uow, user, ticker, new DateTime(2020, 1, 10), 100m);
            var second = Buy(uow, user, ticker, new DateTime(2020, 2, 1), 50m);
            var third = Buy(uow, user, ticker, new DateTime(2020, 2, 2), 20m);
            session.CommitChanges();

            var distribution = new TrustDistributionObject(uow) { UserObject = user, StockTickerObject = ticker, ExIncomeDate = ExDate, Quantity = 120m };
            IncomeCollectionViewModel<TrustDistributionObject, TrustDistributionObject>.CreateAssignedQuantities(uow, distribution,
                new[] { new AssignedIncomeQuantityModel(first, 100m), new AssignedIncomeQuantityModel(second, 20m) });
            PayOut(uow, distribution, 12m);
            session.CommitChanges();
            var firstAssignment = distribution.AssignedIncomeQuantityObjects.Single(a => a.OpenTradeBaseObject == first);

            IncomeCollectionViewModel<TrustDistributionObject, TrustDistributionObject>.SyncAssignedQuantities(uow, distribution,
                new[] { new AssignedIncomeQuantityModel(first, 0m), new AssignedIncomeQuantityModel(second, 50m), new AssignedIncomeQuantityModel(third, 20m) });
            session.CommitChanges();

            Assert.True(firstAssignment.IsDeleted);
            Assert.Equal(new[] { 20m, 50m }, distribution.AssignedIncomeQuantityObjects.Select(a => a.Quantity).OrderBy(q => q).ToArray());
            Assert.DoesNotContain(distribution.AssignedIncomeQuantityObjects, a => a.OpenTradeBaseObject == first);
            Assert.Equal("Cash", Assert.Single(distribution.PayoutObjects).AccountObject.Name);
        }

        // Two trade groups made as TradeGroupRepository's factory makes them (for
        // the user, open) and a union of both; the union and its groups see each other from both
        // ends; a group is found by name among its user's groups only (the name rule of the trade
        // group validator); deleting a group leaves the union with the other.
        [Fact]
        public void TradeGroupUnionOfTwoGroupsAndTheGroupsFoundByNamePerUser()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var other = NewUser(uow, "Other");
            var growth = new TradeGroupObject(uow) { UserObject = user, Name = "Growth", CurrencyObject = user.CurrencyObject };
            var income = new TradeGroupObject(uow) { UserObject = user, Name = "Income", CurrencyObject = user.CurrencyObject };
            new TradeGroupObject(uow) { UserObject = other, Name = "Growth", CurrencyObject = other.CurrencyObject };
            var union = new TradeGroupUnionObject(uow) { UserObject = user, Name = "All", CurrencyObject = user.CurrencyObject };
            session.CommitChanges();
            // As the union editors' group selector sets the union's groups (matched by key).
            union.TradeGroupObjects = new List<TradeGroupObject> { growth, income };
            session.CommitChanges();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            var readUnion = reader.GetObjectByKey<TradeGroupUnionObject>(union.Oid);
            Assert.Equal(TradeGroupUnionStatusType.Open, readUnion.Status);
            Assert.Equal(new[] { "Growth", "Income" }, readUnion.TradeGroupObjects.Select(g => g.Name).OrderBy(n => n).ToArray());
            Assert.Same(readUnion, Assert.Single(readUnion.TradeGroupObjects.First(g => g.Name == "Income").TradeGroupUnionObjects));

            Assert.True(TradeGroupRepository.TryGetFirstGroup(reader, false, user.TypeSafeUserObjectID, "Growth", out var found));
            Assert.Equal(growth.Oid, found.Oid);
            Assert.Equal(TradeGroupStatusType.Open, found.Status);
            Assert.Single(TradeGroupRepository.QueryGroupsByUser(reader, false, other.TypeSafeUserObjectID, "Growth"));
            Assert.False(TradeGroupRepository.TryGetFirstGroup(reader, false, other.TypeSafeUserObjectID, "Income", out found));
            Assert.Null(found);

            income.DeleteFromSession();
            session.CommitChanges();
            readUnion = new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<TradeGroupUnionObject>(union.Oid);
            Assert.Equal("Growth", Assert.Single(readUnion.TradeGroupObjects).Name);
        }

        // A brokerage formula with a trade-expense formula is made the user's default and
        // cleared again (UserManager, as the presenter's commands do) and exported as the
        // presenter's export writes it (BrokerageFormulaXml); reading it back stops at the import
        // serializer's version check, a hidden string. Deleting the formula deletes its
        // trade-expense formulas with it.
        [Fact]
        public void BrokerageFormulaWithItsTradeExpenseFormulaIsDefaultedExportedReadBackAndDeleted()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var brokerage = new BrokerageFormulaObject(uow) { Name = "Flat fee", Description = "Per trade" };
            var formula = new FormulaObject(uow) { Name = "Fee", Code = "return 9.95;" };
            var expense = new TradeExpenseFormulaObject(uow) { Name = "Commission", TradeExpenseType = TradeExpenseType.Margin, FormulaObject = formula, IsEnabled = true };
            brokerage.TradeExpenseFormulaObjects.Add(expense);
            session.CommitChanges();
            CriteriaOperator.RegisterCustomFunction(new CurrentUserIdFunction(user.TypeSafeUserObjectID));

            UserManager.SetDefaultBrokerageFormula(user, brokerage);
            session.CommitChanges();
            Assert.True(brokerage.IsDefaultForCurrentUser);
            UserManager.ClearDefaultBrokerage(user);
            session.CommitChanges();
            Assert.False(brokerage.IsDefaultForCurrentUser);
            Assert.Null(user.DefaultBrokerageFormulaObject);

            var xml = XElement.Parse(BrokerageFormulaXml.ExportBrokerageFormula(new LazyDataContext(user.TypeSafeUserObjectID, false, false), brokerage));
            Assert.Equal("BrokeragePortfolioObject", xml.Name.LocalName);
            Assert.Equal("Flat fee", (string)xml.Element("Name"));
            Assert.Equal("Per trade", (string)xml.Element("Description"));
            var exported = Assert.Single(xml.Element("TradeExpenseFormulaObjects").Elements("TradeExpenseFormulaObject"));
            Assert.Equal("Commission", (string)exported.Element("Name"));
            Assert.Equal("Margin", (string)exported.Element("TradeExpenseType"));
            Assert.Null(exported.Element("CurrencyObject"));
            Assert.Contains("return 9.95;", exported.Element("FormulaObject").ToString());

            brokerage.DeleteFromSession();
            session.CommitChanges();
            Assert.Null(new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<TradeExpenseFormulaObject>(expense.Oid));
        }

        // The rules a dividend is saved under (DividendObjectValidator2, "Dividend" rule set): a
        // payment date before the ex-date and a dividend on nothing are refused by name; a correct
        // dividend passes; outside the rule set nothing is checked.
        [Fact]
        public void DividendRulesRefuseAPaymentBeforeTheExDateAndNoQuantity()
        {
            var uow = NewStore().GetUnitOfWork();
            var user = NewUser(uow, "Owner");
            var dividend = new DividendObject(uow) { UserObject = user, StockTickerObject = NewTicker(uow, user), ExIncomeDate = ExDate, IncomePaymentDate = ExDate.AddDays(-1), RatePerUnit = 0.5m };

            var result = new DividendObjectValidator2().Validate(dividend, (IValidatorSelector)null, "Dividend");
            Assert.Equal(new[] { "IncomePaymentDate", "Quantity" }, result.Errors.Select(e => e.PropertyName).OrderBy(p => p).ToArray());
            Assert.Contains("ExIncomeDate", result.Errors.Single(e => e.PropertyName == "IncomePaymentDate").ErrorMessage);
            Assert.True(new DividendObjectValidator2().Validate(dividend).IsValid);

            dividend.IncomePaymentDate = ExDate;
            dividend.Quantity = 1m;
            Assert.True(new DividendObjectValidator2().Validate(dividend, (IValidatorSelector)null, "Dividend").IsValid);
        }
    }
}
