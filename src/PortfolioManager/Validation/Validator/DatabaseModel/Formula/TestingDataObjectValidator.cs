/*
 * Validates a testing data object and each testing value it contains, all within the constructor.
 * The object is first run through TestingDataValidator, and if that fails nothing else is checked.
 * Otherwise its DomainKey must exist in the DomainCatalog id map, and its name is checked against
 * stored testing data when b is true. Each TestingValueObject is then passed to the validator for
 * its exact runtime type. Errors from all these steps accumulate on this instance instead of
 * stopping at the first one.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Linq;

namespace PortfolioManager.Validation.Validator.DatabaseModel.Formula
{
    public sealed class TestingDataObjectValidator : ValidatorBase
    {
        public TestingDataObjectValidator(TestingDataObject a, bool b)
        {
            // Holds the runtime type of the current testing value; it is reassigned on every loop
            // pass and only used inside the loop.
            Type type = null;
            string text = (string.IsNullOrWhiteSpace(a.Name) ? "Testing data" : string.Format("Testing data {0}", a.Name));
            // Because of this early return, a testing data object that fails its basic validation
            // gets no domain, name or value errors; only its top-level problems are reported.
            if (!base.ValidateAndCollect<TestingDataObject, TestingDataValidator>(text, a, new string[] { "" }))
            {
                return;
            }
            // An unknown DomainKey adds an error, but validation continues with the name and value
            // checks.
            if (!DomainCatalog.GetInstance().GetDomainsById().ContainsKey(a.DomainKey))
            {
                base.AddError(text, "Invalid domain value");
            }
            // Only when b is true is stored testing data queried by name through a's UnitOfWork.
            // Any returned item that is not a itself counts as a clash, which keeps a from
            // matching itself when the query returns it.
            if (b && TestingDataProvider.QueryByName(a.UnitOfWork, true, a.Name).Any((TestingDataObject xx) => xx != a))
            {
                base.AddError(text, "A testing data with the same name already exists");
            }
            // An empty TestingValueObjects collection skips this loop, so no value errors can
            // arise.
            foreach (TestingValueObject testingValueObject in a.TestingValueObjects)
            {
                type = testingValueObject.GetType();
                // Matching uses exact type equality rather than is, so an instance of a class
                // derived from one of these types matches no branch. Such a value, like any
                // unlisted type, is skipped with no error. Each value's own Name serves as its
                // description, with no fallback for blank names.
                if (typeof(IntegerTestingValueObject) == type)
                {
                    IntegerTestingValueObject integerTestingValueObject = (IntegerTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<IntegerTestingValueObject, IntegerTestingValidator>(integerTestingValueObject.Name, integerTestingValueObject, new string[] { "" });
                }
                else if (typeof(DoubleTestingValueObject) == type)
                {
                    DoubleTestingValueObject doubleTestingValueObject = (DoubleTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<DoubleTestingValueObject, DoubleTestingValidator>(doubleTestingValueObject.Name, doubleTestingValueObject, new string[] { "" });
                }
                else if (typeof(StringTestingValueObject) == type)
                {
                    StringTestingValueObject stringTestingValueObject = (StringTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<StringTestingValueObject, StringTestingValidator>(stringTestingValueObject.Name, stringTestingValueObject, new string[] { "" });
                }
                else if (typeof(BoolTestingValueObject) == type)
                {
                    BoolTestingValueObject boolTestingValueObject = (BoolTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<BoolTestingValueObject, BoolTestingValidator>(boolTestingValueObject.Name, boolTestingValueObject, new string[] { "" });
                }
                else if (typeof(DateTimeTestingValueObject) == type)
                {
                    DateTimeTestingValueObject dateTimeTestingValueObject = (DateTimeTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<DateTimeTestingValueObject, DateTimeTestingValidator>(dateTimeTestingValueObject.Name, dateTimeTestingValueObject, new string[] { "" });
                }
                else if (typeof(MarketTestingValueObject) == type)
                {
                    MarketTestingValueObject marketTestingValueObject = (MarketTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<MarketTestingValueObject, MarketTestingValueValidator>(marketTestingValueObject.Name, marketTestingValueObject, new string[] { "" });
                }
                else if (typeof(TickerTestingValueObject) == type)
                {
                    TickerTestingValueObject tickerTestingValueObject = (TickerTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<TickerTestingValueObject, TickerTestingValidator>(tickerTestingValueObject.Name, tickerTestingValueObject, new string[] { "" });
                }
                else if (typeof(AccountTestingValueObject) == type)
                {
                    AccountTestingValueObject accountTestingValueObject = (AccountTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<AccountTestingValueObject, AccountTestingValidator>(accountTestingValueObject.Name, accountTestingValueObject, new string[] { "" });
                }
                else if (typeof(TradeGroupTestingValueObject) == type)
                {
                    TradeGroupTestingValueObject tradeGroupTestingValueObject = (TradeGroupTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<TradeGroupTestingValueObject, TradeGroupTestingValidator>(tradeGroupTestingValueObject.Name, tradeGroupTestingValueObject, new string[] { "" });
                }
                else if (typeof(CurrencyTestingValueObject) == type)
                {
                    CurrencyTestingValueObject currencyTestingValueObject = (CurrencyTestingValueObject)testingValueObject;
                    base.ValidateAndCollect<CurrencyTestingValueObject, CurrencyTestingValidator>(currencyTestingValueObject.Name, currencyTestingValueObject, new string[] { "" });
                }
            }
        }
    }
}
