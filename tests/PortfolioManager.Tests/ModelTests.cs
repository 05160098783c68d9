// The model's classes are not in the build yet (see the MODEL part's report): these tests are
// switched on with MODEL_IN_BUILD once they are.
#if MODEL_IN_BUILD
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.DatabaseModel;
using Xunit;

namespace PortfolioManager.Tests
{
    // The model over the in-memory store: each test gets its own store as the default data layer,
    // which is where the program's session (SessionCommitter) opens its unit of work.
    public class ModelTests
    {
        private static SessionCommitter NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(
                XpoDefault.GetConnectionProvider("model-" + Guid.NewGuid(), AutoCreateOption.DatabaseAndSchema));
            return new SessionCommitter(false);
        }

        private static UserObject CreateUser(SessionCommitter session, string name)
        {
            var user = new UserObject(session.GetUnitOfWork()) { Name = name };
            user.CurrencyObject = new CurrencyObject(session.GetUnitOfWork()) { Code = "AUD", Name = "Australian Dollar" };
            return user;
        }

        private static OpenShareTradeObject OpenTrade(SessionCommitter session, UserObject user, AccountObject account, decimal quantity)
        {
            var trade = new OpenTradeQueryBuilder(session, false, user).GetAllOpenTrades().CreateObject<OpenShareTradeObject>();
            trade.AccountObject = account;
            trade.OpenTradeQuantityObjects[0].Quantity = quantity;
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
        public void UserAccountAndOpenTradeAreCommittedAndReadBackThroughTheRepositories()
        {
            var session = NewStore();
            var user = CreateUser(session, "Owner");
            var other = CreateUser(session, "Other");
            var account = new AccountListModel2(session, false, user).GetAllAccounts().CreateObject<AccountObject>();
            account.Name = "Broker";
            OpenTrade(session, user, account, 100m);
            session.Reload();

            var reader = new SessionCommitter(false);
            var readUser = reader.GetUnitOfWork().GetObjectByKey<UserObject>(user.Oid);
            var accounts = new AccountListModel2(reader, false, readUser).GetAllAccounts().DatabaseModelObjectCollection;
            var trades = new OpenTradeQueryBuilder(reader, false, readUser).GetAllOpenTrades().DatabaseModelObjectCollection;

            Assert.Equal(new[] { "Broker" }, accounts.Select(a => a.Name));
            Assert.Equal(AccountStatusType.Open, accounts[0].Status);
            Assert.Equal("AUD", accounts[0].CurrencyObject.Code);
            var trade = Assert.IsType<OpenShareTradeObject>(Assert.Single(trades));
            Assert.Same(accounts[0], trade.AccountObject);
            Assert.Equal(PositionType.Long, trade.PositionType);
            Assert.Equal(100m, trade.OpenTradeQuantityObjects.Single().Quantity);

            // Another user's repositories do not list this user's account or trade.
            var readOther = reader.GetUnitOfWork().GetObjectByKey<UserObject>(other.Oid);
            Assert.Empty(new AccountListModel2(reader, false, readOther).GetAllAccounts().DatabaseModelObjectCollection);
            Assert.Empty(new OpenTradeQueryBuilder(reader, false, readOther).GetAllOpenTrades().DatabaseModelObjectCollection);
        }

        [Fact]
        public void ClosingATradeAgainstItsOpenLotCountsSoldAndUnsoldQuantities()
        {
            var session = NewStore();
            var user = CreateUser(session, "Owner");
            var lot = OpenTrade(session, user, null, 100m).OpenTradeQuantityObjects[0];

            var first = Close(session.GetUnitOfWork(), user, lot, 40m, false);
            Assert.Equal(40m, lot.QuantitySold);
            Assert.Equal(60m, lot.QuantityUnsold);
            Assert.Equal(OpenTradeSoldStatus.None, lot.SoldStatus);

            // Selling the rest while that sale is still pending leaves the lot sold but pending.
            var rest = Close(session.GetUnitOfWork(), user, lot, 60m, true);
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
            var user = CreateUser(session, "Owner");
            var trade = OpenTrade(session, user, null, 100m);
            var split = new OpenTradeQuantityObject(session.GetUnitOfWork()) { Order = 5, Quantity = 200m };
            trade.OpenTradeQuantityObjects.Add(split);
            trade.OpenTradeQuantityObjects[0].Order = 1;

            Assert.Equal(100m, trade.OriginalOpenTradeQuantityObject.Quantity);
            Assert.Same(split, trade.CurrentOpenTradeQuantityObject);

            // [PersistentAlias] texts call CurrentUserObjectId(), the function the session
            // registers for the signed-in user.
            var accounts = new AccountListModel2(session, false, user).GetAllAccounts();
            var main = accounts.CreateObject<AccountObject>();
            var second = accounts.CreateObject<AccountObject>();
            user.DefaultAccountObject = main;
            session.Reload();
            CriteriaOperator.RegisterCustomFunction(new CurrentUserIdFunction(user.TypeSafeUserObjectID));

            Assert.True(main.IsDefaultForCurrentUser);
            Assert.False(second.IsDefaultForCurrentUser);
        }

        [Fact]
        public void DeletingThroughTheRepositoryMarksTheObjectAndTheNextCommitPurgesIt()
        {
            var session = NewStore();
            var user = CreateUser(session, "Owner");
            var accounts = new AccountListModel2(session, false, user).GetAllAccounts();
            var account = accounts.CreateObject<AccountObject>();
            var trade = OpenTrade(session, user, account, 10m);
            session.Reload();

            // The repository's AddItem is the delete of the first commit: the row is only marked.
            accounts.AddItem(account);
            Assert.True(account.IsDeleted);
            session.Reload();

            var reader = new SessionCommitter(false);
            Assert.Null(reader.GetUnitOfWork().GetObjectByKey<AccountObject>(account.Oid));
            var kept = reader.GetUnitOfWork().GetObjectByKey<OpenShareTradeObject>(trade.Oid);
            Assert.True(kept.AccountObject.IsDeleted);

            // The next commit purges marked rows first, so the reference no longer resolves.
            session.Reload();
            var purged = new SessionCommitter(false).GetUnitOfWork().GetObjectByKey<OpenShareTradeObject>(trade.Oid);
            Assert.Null(purged.AccountObject);
        }

        [Fact]
        public void RepositoryAndSessionRulesAndErrorPaths()
        {
            var session = NewStore();
            var user = CreateUser(session, "Owner");

            // A repository creates only the types it has a factory for.
            Assert.Throws<KeyNotFoundException>(() => session.GetObjects<AccountObject>().CreateObject<AccountObject>());

            // A nested set keeps its changes apart until it commits into its parent.
            var accounts = new AccountListModel2(session, false, user).GetAllAccounts();
            var nested = session.GetObjectSet(accounts);
            var copy = nested.GetModel().CurrentUnitOfWork.GetNestedObject(user);
            copy.Name = "Renamed";
            Assert.Equal("Owner", user.Name);
            nested.GetModel().Reload();
            Assert.Equal("Renamed", user.Name);

            // The id of an object is its Oid and survives a round trip through strings.
            session.Reload();
            Assert.Equal(user.Oid, ModelKey<UserObject>.Parse(user.TypeSafeUserObjectID.ToStringArray()).Oid);

            session.Dispose();
            Assert.Throws<ObjectDisposedException>(() => session.GetObjects<UserObject>());

            // The data layer of the installed program reads its connection string from the hidden
            // string table, so that path stops at the first hidden string.
            Assert.Throws<TypeInitializationException>(() => DataLayerFactory.CreateDataLayer());
        }
    }
}
#endif
