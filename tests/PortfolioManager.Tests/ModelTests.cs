using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.DatabaseModel;
using Xunit;

namespace PortfolioManager.Tests
{
    // The model over the in-memory store: each test gets its own store as the default data layer,
    // which is where the program's session (SessionCommitter) opens its unit of work. The object
    // repositories (DatabaseModelStore) listen through WPF's WeakEventManager, which Mono lacks, so
    // these tests work on the session's unit of work the repositories hand their objects to.
    public class ModelTests
    {
        private static SessionCommitter NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("model-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            return new SessionCommitter(false);
        }

        private static UserObject CreateUser(UnitOfWork unitOfWork, string name)
        {
            var user = new UserObject(unitOfWork) { Name = name };
            user.CurrencyObject = new CurrencyObject(unitOfWork) { Code = "AUD", Name = "Australian Dollar" };
            return user;
        }

        private static OpenShareTradeObject OpenTrade(UnitOfWork unitOfWork, UserObject user, AccountObject account, decimal quantity)
        {
            var trade = new OpenShareTradeObject(unitOfWork) { UserObject = user, AccountObject = account, PositionType = PositionType.Long };
            trade.OpenTradeQuantityObjects.Add(new OpenTradeQuantityObject(unitOfWork) { Quantity = quantity });
            // As OpenTradeQueryBuilder starts a new trade: with a conversion rate of 1.
            trade.CurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfWork) { ConversionRate = 1m };
            return trade;
        }

        private static CloseTradeQuantityObject Close(UnitOfWork unitOfWork, UserObject user, OpenTradeQuantityObject lot, decimal quantity, bool pending)
        {
            var close = new CloseShareTradeObject(unitOfWork) { UserObject = user, IsPending = pending, TransactionDateTime = DateTime.Today };
            var closeQuantity = new CloseTradeQuantityObject(unitOfWork) { Quantity = quantity, CloseTradeBaseObject = close };
            lot.CloseTradeQuantityObjects.Add(closeQuantity);
            return closeQuantity;
        }

        [Fact]
        public void UserAccountAndOpenTradeAreCommittedAndReadBackInANewSession()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow, "Owner");
            var account = new AccountObject(uow) { Name = "Broker", UserObject = user, CurrencyObject = user.CurrencyObject };
            OpenTrade(uow, user, account, 100m);
            session.CommitChanges();

            var reader = new SessionCommitter(false).GetUnitOfWork();
            var readUser = reader.GetObjectByKey<UserObject>(user.Oid);
            var trade = Assert.IsType<OpenShareTradeObject>(Assert.Single(new XPQuery<OpenTradeBaseObject>(reader).Where(t => t.UserObject == readUser)));
            Assert.Equal("Broker", trade.AccountObject.Name);
            Assert.Equal("AUD", trade.AccountObject.CurrencyObject.Code);
            Assert.Equal(PositionType.Long, trade.PositionType);
            Assert.Equal(100m, trade.OpenTradeQuantityObjects.Single().Quantity);
            // The one-to-one rate keeps its back reference to the trade.
            Assert.Same(trade, trade.CurrencyConversionRateObject.OpenTradeBaseObject);
            Assert.Equal(1m, trade.CurrencyConversionRateObject.ConversionRate);
        }

        [Fact]
        public void ClosingATradeAgainstItsOpenLotCountsSoldAndUnsoldQuantities()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow, "Owner");
            var lot = OpenTrade(uow, user, null, 100m).OpenTradeQuantityObjects[0];

            var first = Close(uow, user, lot, 40m, false);
            Assert.Equal(40m, lot.QuantitySold);
            Assert.Equal(60m, lot.QuantityUnsold);
            Assert.Equal(OpenTradeSoldStatus.None, lot.SoldStatus);

            // Selling the rest while that sale is still pending leaves the lot sold but pending.
            var rest = Close(uow, user, lot, 60m, true);
            Assert.Equal(0m, lot.QuantityUnsold);
            Assert.Equal(40m, lot.QuantitySoldWithPendingExcluded);
            Assert.Equal(OpenTradeSoldStatus.Pending, lot.SoldStatus);

            rest.CloseTradeBaseObject.IsPending = false;
            Assert.Equal(OpenTradeSoldStatus.Sold, lot.SoldStatus);
            Assert.Same(first.CloseTradeBaseObject, lot.CloseTradeQuantityObjects[0].CloseTradeBaseObject);
        }

        [Fact]
        public void PersistentAliasesPickTheFirstAndLastQuantityRowsAndTheCurrentUsersDefaultAccount()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow, "Owner");
            var trade = OpenTrade(uow, user, null, 100m);
            var split = new OpenTradeQuantityObject(uow) { Order = 5, Quantity = 200m };
            trade.OpenTradeQuantityObjects.Add(split);
            trade.OpenTradeQuantityObjects[0].Order = 1;

            Assert.Equal(100m, trade.OriginalOpenTradeQuantityObject.Quantity);
            Assert.Same(split, trade.CurrentOpenTradeQuantityObject);

            // [PersistentAlias] texts call CurrentUserObjectId(), the function registered for the
            // signed-in user (DataLayerFactory.RegisterUserFunction).
            var main = new AccountObject(uow) { Name = "Main", UserObject = user };
            var second = new AccountObject(uow) { Name = "Second", UserObject = user };
            user.DefaultAccountObject = main;
            session.CommitChanges();
            CriteriaOperator.RegisterCustomFunction(new CurrentUserIdFunction(user.TypeSafeUserObjectID));

            Assert.True(main.IsDefaultForCurrentUser);
            Assert.False(second.IsDefaultForCurrentUser);
        }

        [Fact]
        public void DeletingMarksTheObjectAndTheNextCommitPurgesIt()
        {
            var session = NewStore();
            var uow = session.GetUnitOfWork();
            var user = CreateUser(uow, "Owner");
            var account = new AccountObject(uow) { Name = "Broker", UserObject = user };
            var trade = OpenTrade(uow, user, account, 10m);
            session.CommitChanges();

            // Deletion is deferred: the row is only marked.
            uow.Delete(account);
            Assert.True(account.IsDeleted);
            session.CommitChanges();

            // The account's trades are aggregated: they are deleted with it, and the commit purges
            // both.
            Assert.True(trade.IsDeleted);
            var reader = new SessionCommitter(false).GetUnitOfWork();
            Assert.Null(reader.GetObjectByKey<AccountObject>(account.Oid));
            Assert.Null(reader.GetObjectByKey<OpenShareTradeObject>(trade.Oid));
        }

        [Fact]
        public void AnExpensesRateObjectsAnnounceTheirOwnPropertyWhenReplaced()
        {
            var uow = NewStore().GetUnitOfWork();
            var expense = new TradeExpenseObject(uow);
            var names = new System.Collections.Generic.List<string>();
            expense.PropertyChanged += (sender, e) => names.Add(e.PropertyName);

            expense.ToTradeCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(uow);
            expense.ToAccountCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(uow);

            Assert.Equal(new[] { "ToTradeCurrencyCurrencyConversionRateObject", "ToAccountCurrencyCurrencyConversionRateObject" }, names);
        }

        [Fact]
        public void SessionRulesAndErrorPaths()
        {
            var session = NewStore();
            var user = CreateUser(session.GetUnitOfWork(), "Owner");

            // A nested session keeps its changes apart until it commits into its parent.
            var nested = new NestedUnitOfWorkProvider(session);
            var copy = ((NestedUnitOfWork)nested.GetUnitOfWork()).GetNestedObject(user);
            copy.Name = "Renamed";
            Assert.Equal("Owner", user.Name);
            nested.CommitChanges();
            Assert.Equal("Renamed", user.Name);

            // The id of an object is its Oid and survives a round trip through strings.
            session.CommitChanges();
            Assert.Equal(user.Oid, ModelKey<UserObject>.Parse(user.TypeSafeUserObjectID.ToStringArray()).Oid);

            session.Dispose();
            Assert.Throws<ObjectDisposedException>(() => session.CommitChanges());

            // The data layer of the installed program reads its connection string from the hidden
            // string table, so that path stops at the first hidden string.
            Assert.Throws<TypeInitializationException>(() => DataLayerFactory.CreateDataLayer());
        }
    }
}
