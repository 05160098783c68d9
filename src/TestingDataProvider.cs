/*
 * Builds and manages persisted test-input records for a domain, where each TestingDataObject holds
 * one typed value object per variable that the DomainCatalog lists for its domain entry. The
 * repository is created lazily on first use, and at that point a factory is registered that turns
 * a DomainEntryBase into such a record. LoadTestingData goes through that repository to build a
 * fresh record and copies matching values into it from an existing one. Other members hand out
 * repository-backed sets and child or nested collections and query records by name.
 * OnRelevantChange refreshes the repository and raises a change event when notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;

/// <summary>
/// Derives from DataSourceBase, which supplies the unit-of-work provider used throughout and the
/// change event raised in OnRelevantChange.
/// </summary>
public sealed class TestingDataProvider : DataSourceBase
{
    /// <summary>
    /// Holds the repository lazily; it is not created until GetDataCollection is first called, and
    /// OnRelevantChange checks HasValue so that it does not force creation.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<TestingDataObject>> _TestingDataObjectRepository;

    public TestingDataProvider(IUnitOfWorkProvider context, bool subscribeToMessages)
        : base(context, subscribeToMessages)
    {
        // Only the deferred factory is built here; the context is captured for the later creation
        // call.
        this._TestingDataObjectRepository = CreateLazyTestingDataObjectRepository(context);
    }

    private static DeferredValue<IObjectRepository<TestingDataObject>> CreateLazyTestingDataObjectRepository(IUnitOfWorkProvider context)
    {
        return new DeferredValue<IObjectRepository<TestingDataObject>>(() =>
        {
            var TestingDataObjectRepository = context.GetObjects<TestingDataObject>();
            // The mapping is registered when the repository is first created, so CreateObject
            // calls on this repository can then build a TestingDataObject from a domain entry.
            TestingDataObjectRepository.AddMapping(typeof(TestingDataObject), TestingDataObjectSupplier());
            return TestingDataObjectRepository;
        });
    }

    private static ModelObjectFactory<TestingDataObject> TestingDataObjectSupplier()
    {
        return (session, source) =>
        {
            // The factory receives its arguments as an object array and rejects any input that
            // StaWindowHelper.ArgumentsMatch does not accept against the single type
            // DomainEntryBase, which is the shape LoadTestingData passes.
            if (!StaWindowHelper.ArgumentsMatch(false, source, new Type[] { typeof(DomainEntryBase) }))
            {
                throw new ArgumentException("Input is not correct");
            }

            var domainEntry = (DomainEntryBase) source[0];

            var testingDataObject = new TestingDataObject(session)
            {
                DomainKey = domainEntry.Key
            };

            // One value object is added per variable of the domain, so the record mirrors the
            // domain's variable list at creation time; a variable of an unsupported type aborts
            // the whole creation through MapTestingValueObject.
            foreach (var variableEntry in DomainCatalog.GetInstance().GetDomainVariables()[domainEntry])
            {
                var testingValueObject = MapTestingValueObject(session, variableEntry);
                testingDataObject.TestingValueObjects.Add(testingValueObject);
            }

            return testingDataObject;
        };
    }

    private static TestingValueObject MapTestingValueObject(UnitOfWork session, VariableEntryBase variableEntry)
    {
        // Types are matched exactly, not by assignability, so a variable typed as a subclass or as
        // a ModelKey of another type falls through to the exception; each value object receives
        // only the variable's Name, and its Value keeps whatever its constructor sets.
        if (typeof(int) == variableEntry.Type)
        {
            return new IntegerTestingValueObject(session) { Name = variableEntry.Name };
        }
        
        if (typeof(double) == variableEntry.Type)
        {
            return new DoubleTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(decimal) == variableEntry.Type)
        {
            return new DecimalTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(string) == variableEntry.Type)
        {
            return new StringTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(bool) == variableEntry.Type)
        {
            return new BoolTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(DateTime) == variableEntry.Type)
        {
            return new DateTimeTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(ModelKey<MarketObject>) == variableEntry.Type)
        {
            return new MarketTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(ModelKey<TickerBaseObject>) == variableEntry.Type)
        {
            return new TickerTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(ModelKey<AccountObject>) == variableEntry.Type)
        {
            return new AccountTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(ModelKey<TradeGroupObject>) == variableEntry.Type)
        {
            return new TradeGroupTestingValueObject(session) { Name = variableEntry.Name };
        }

        // The array of trade-group keys is tested separately from the single key above and yields
        // a distinct, list-valued object.
        if (typeof(ModelKey<TradeGroupObject>[]) == variableEntry.Type)
        {
            return new TradeGroupsTestingValueObject(session) { Name = variableEntry.Name };
        }

        if (typeof(ModelKey<CurrencyObject>) == variableEntry.Type)
        {
            return new CurrencyTestingValueObject(session) { Name = variableEntry.Name };
        }

        throw new Exception($"Type {variableEntry.Type} is not supported!");
    }

    public static TestingDataObject LoadTestingData(
        IObjectRepository<TestingDataObject> repository,
        TestingDataObject testingDataObjectS)
    {
        // The new record is built through the repository's factory from the source's domain entry,
        // so its value objects reflect the domain's current variables rather than the source's.
        var testingDataObjectD = repository.CreateObject<TestingDataObject>(new object[] { testingDataObjectS.DomainEntry });

        // ToDictionary throws if the new record holds two value objects with the same Name.
        IDictionary<string, TestingValueObject> testingValueObjectD =
            testingDataObjectD.TestingValueObjects.ToDictionary(
                x => x.Name, 
                x => x);

        foreach (var testingValueObjectS in testingDataObjectS.TestingValueObjects)
        {
            TestingValueObject voD;
            // A value is copied only when its name exists in the new record and the runtime type
            // is identical; e.g. a source 'Rate' stored as DoubleTestingValueObject whose domain
            // variable is now decimal is skipped, and the new DecimalTestingValueObject keeps its
            // initial value. Source values whose name has no match are dropped.
            if(testingValueObjectD.TryGetValue(testingValueObjectS.Name, out voD)
                && voD.GetType() == testingValueObjectS.GetType())
            {
                SaveTestingValueObject(testingValueObjectS, voD);
            }
        }

        return testingDataObjectD;
    }

    /// <summary>
    /// The casts on the destination rely on LoadTestingData having confirmed that both objects
    /// share the same runtime type.
    /// </summary>
    private static void SaveTestingValueObject(TestingValueObject testingValueObjectS, TestingValueObject testingValueObjectD)
    {
        if (testingValueObjectS is BoolTestingValueObject)
        {
            ((BoolTestingValueObject)testingValueObjectD).Value = ((BoolTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is DateTimeTestingValueObject)
        {
            ((DateTimeTestingValueObject)testingValueObjectD).Value = ((DateTimeTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is StringTestingValueObject)
        {
            ((StringTestingValueObject)testingValueObjectD).Value = ((StringTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is IntegerTestingValueObject)
        {
            ((IntegerTestingValueObject)testingValueObjectD).Value = ((IntegerTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is DoubleTestingValueObject)
        {
            ((DoubleTestingValueObject)testingValueObjectD).Value = ((DoubleTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is DecimalTestingValueObject)
        {
            ((DecimalTestingValueObject)testingValueObjectD).Value = ((DecimalTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is MarketTestingValueObject)
        {
            ((MarketTestingValueObject)testingValueObjectD).Value = ((MarketTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is TickerTestingValueObject)
        {
            ((TickerTestingValueObject)testingValueObjectD).Value = ((TickerTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is AccountTestingValueObject)
        {
            ((AccountTestingValueObject)testingValueObjectD).Value = ((AccountTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is TradeGroupTestingValueObject)
        {
            ((TradeGroupTestingValueObject)testingValueObjectD).Value = ((TradeGroupTestingValueObject)testingValueObjectS).Value;
        }
        else if (testingValueObjectS is TradeGroupsTestingValueObject)
        {
            // Unlike the other branches, trade groups are not assigned: the destination's existing
            // list and the source list are passed to ListExtensions.SyncByOid.
            ListExtensions.SyncByOid(((TradeGroupsTestingValueObject)testingValueObjectD).Value, ((TradeGroupsTestingValueObject)testingValueObjectS).Value);
        }
        else if (testingValueObjectS is CurrencyTestingValueObject)
        {
            ((CurrencyTestingValueObject)testingValueObjectD).Value = ((CurrencyTestingValueObject)testingValueObjectS).Value;
        }
        else
        {
            // Reached for any value object type without a branch above, so a type added to
            // MapTestingValueObject needs a matching branch here, or loading records that contain
            // it will throw.
            throw new Exception($"Not implemented save for type {testingValueObjectS.GetType()}");
        }
    }

    public IModelHolder<TestingDataObject> GetTestingDataObjectSet()
    {
        var context = GetUnitOfWorkProvider();
        // Calling GetDataCollection here creates the lazy repository if this is the first access.
        var dataAccess = context.GetObjectSet<TestingDataObject>(GetDataCollection());

        return dataAccess;
    }

    public IObjectCollection<TestingDataObject, TestingDataObject> GetChildTestingDataCollection(IObjectRepository<TestingDataObject> repository, TestingDataObject test)
    {
        var testingDataObjects = GetUnitOfWorkProvider().GetChildCollection<TestingDataObject, TestingDataObject>(repository, test);

        return testingDataObjects;
    }

    public IObjectCollection<TestingDataObject, TestingDataObject> GetChildTestingDataCollection(TestingDataObject test)
    {
        // This overload supplies this provider's own repository, creating it on first use.
        var repository = GetDataCollection();
        var testingDataObjects = GetChildTestingDataCollection(repository, test);

        return testingDataObjects;
    }

    public IModelCollection<TestingDataObject, TestingDataObject> GetNestedTestingDataCollection(TestingDataObject test)
    {
        var context = GetUnitOfWorkProvider();
        var testingDataObjects = context.GetNestedCollection<TestingDataObject, TestingDataObject>(GetDataCollection(), test);

        return testingDataObjects;
    }

    public IObjectRepository<TestingDataObject> GetDataCollection()
    {
        // Reading Value triggers the deferred creation if it has not happened yet.
        return this._TestingDataObjectRepository.Value;
    }

    public static IEnumerable<TestingDataObject> QueryByName(UnitOfWork session, bool inTransaction, string name)
    {
        // inTransaction is passed straight to XPQuery; the query filters on exact Name, orders by
        // oldest CreatedAt first, and does not run until the result is enumerated.
        var xpQuery = new XPQuery<TestingDataObject>(session, inTransaction);

        var linqIQueryable = xpQuery.Where(x => x.Name == name)
            .OrderBy(x => x.CreatedAt);

        return linqIQueryable;
    }

    public static bool TryGetFirstByName(
        UnitOfWork session,
        bool inTransaction,
        string name,
        out TestingDataObject testingDataObject)
    {
        var testingDataObjects = QueryByName(session, inTransaction, name);

        // Because of the CreatedAt ordering, this yields the earliest-created record with that
        // name, or null when none exists, in which case false is returned.
        testingDataObject = testingDataObjects.FirstOrDefault();

        return testingDataObject != null;
    }

    public override void OnRelevantChange()
    {
        // Refreshing is skipped when the repository has never been created, since there
        // is nothing to refresh.
        if (_TestingDataObjectRepository.HasValue())
        {
            GetDataCollection().Refresh();
        }

        // The change event is raised on every call, whether or not a repository existed to
        // refresh.
        RaiseChanged(this, EventArgs.Empty);
    }
}
