/*
 * Wraps a stored trading-hours template for the business model, exposing its name, description and
 * a resolved TimeZoneInfo. The time zone is looked up once at construction, while the factory
 * built from the template's period objects is created only on first read of
 * MarketTradingHoursPeriodsList. Equality compares the template's typed ID, and a move to another
 * thread reattaches the factory only if it has already been built.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class MarketTradingHoursTemplateModel : BusinessModelItem
{
    // vars
    private readonly MarketTradingHoursTemplateObject _marketTradingHoursTemplateObject;
    private TimeZoneInfo _timeZoneInfo;
    private DeferredValue<TradingHoursRequestFactory> _marketTradingHoursPeriodViewModelHierarchicalList;

    // construction / destruction
    public MarketTradingHoursTemplateModel(IBusinessModelState businessModelState, MarketTradingHoursTemplateObject marketTradingHoursTemplateObject)
        : base(businessModelState)
    {
        _marketTradingHoursTemplateObject = marketTradingHoursTemplateObject;
        // Must run after the field assignment above, since Initialize reads the template object
        // through its property.
        Initialize();
    }

    private void Initialize()
    {
        // FindSystemTimeZoneById throws if the ID is not known on this machine, so an unresolvable
        // zone makes construction fail.
        _timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(MarketTradingHoursTemplateObject.TimeZoneID);
        // Deferred so the period list is built only when first requested; the lambda reads the
        // template's period objects at that moment rather than now.
        _marketTradingHoursPeriodViewModelHierarchicalList = new DeferredValue<TradingHoursRequestFactory>(() => new TradingHoursRequestFactory(BusinessModelState, MarketTradingHoursTemplateObject.MarketTradingHoursPeriodObjects));
    }

    #region Properties

    // properties
    public MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject
    {
        get
        {
            return _marketTradingHoursTemplateObject;
        }
    }

    public string Name
    {
        get
        {
            return MarketTradingHoursTemplateObject.Name;
        }
    }

    public string Description
    {
        get
        {
            return MarketTradingHoursTemplateObject.Description;
        }
    }

    public TimeZoneInfo TimeZoneInfo
    {
        get
        {
            return _timeZoneInfo;
        }
    }

    public TradingHoursRequestFactory MarketTradingHoursPeriodsList
    {
        get
        {
            return _marketTradingHoursPeriodViewModelHierarchicalList.Value;
        }
    }

    #endregion

    #region Overrides of Object

    public override bool Equals(object obj)
    {
        if (obj != null && GetType() == obj.GetType())
        {
            MarketTradingHoursTemplateModel other = (MarketTradingHoursTemplateModel)obj;

            return MarketTradingHoursTemplateObject.TypeSafeMarketTradingHoursTemplateObjectID == other.MarketTradingHoursTemplateObject.TypeSafeMarketTradingHoursTemplateObjectID;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return MarketTradingHoursTemplateObject.Oid.GetHashCode();
    }

    #endregion

    #region Overrides of BusinessModelItem

    protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> visitedObjects)
    {
        base.OnTransitionFromThread(dispatcher, visitedObjects);

        // Checking HasValue avoids creating the factory just to attach it; a factory first built
        // after this call is not attached here.
        if (_marketTradingHoursPeriodViewModelHierarchicalList.HasValue())
        {
            MarketTradingHoursPeriodsList.Attach(dispatcher, visitedObjects);
        }
    }

    #endregion
}
