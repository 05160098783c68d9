/*
 * Wraps one stored market trading-hours period, passing its start and end day and time straight
 * through, and resolves its parent template model lazily through the business-model cache on first
 * access. Equality compares the typed period IDs while the hash uses the Oid. When moving to
 * another dispatcher thread, the template is attached as well only if it has already been
 * resolved.
 */
using System;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class MarketTradingHoursPeriodModel : BusinessModelItem {
    readonly MarketTradingHoursPeriodObject marketTradingHoursPeriodObject;

    public MarketTradingHoursPeriodModel(IBusinessModelState businessModelState, MarketTradingHoursPeriodObject marketTradingHoursPeriodObject)
        : base(businessModelState) {
        this.marketTradingHoursPeriodObject = marketTradingHoursPeriodObject;
        // Must run in the constructor, since the template property and the thread transition both
        // read the deferred field and it is assigned nowhere else.
        this.initialiseLazyList();
    }

    void initialiseLazyList() {
        this.marketTradingHoursTemplate = new DeferredValue<MarketTradingHoursTemplateModel>(() => this.BusinessModelState.BusinessModelCache.GetOrCreateMarketTradingHoursTemplate(this.BusinessModelState, this.MarketTradingHoursPeriodObject.MarketTradingHoursTemplateObject));
    }

    public MarketTradingHoursPeriodObject MarketTradingHoursPeriodObject { get { return this.marketTradingHoursPeriodObject; } }

    public MarketTradingHoursTemplateModel MarketTradingHoursTemplate { get { return this.marketTradingHoursTemplate.Value; } }

    public DayOfWeek StartDayOfWeek {
        get { return this.MarketTradingHoursPeriodObject.StartDayOfWeek; }
    }

    public TimeSpan StartTime {
        get { return this.MarketTradingHoursPeriodObject.StartTime; }
    }

    public DayOfWeek EndDayOfWeek {
        get { return this.MarketTradingHoursPeriodObject.EndDayOfWeek; }
    }

    public TimeSpan EndTime {
        get { return this.MarketTradingHoursPeriodObject.EndTime; }
    }

    public override bool Equals(object obj) {
        // Requires the exact same runtime type, so null or a subclass instance compares unequal.
        if(obj != null && GetType() == obj.GetType()) {
            MarketTradingHoursPeriodModel marketTradingHoursPeriod = (MarketTradingHoursPeriodModel)obj;
            return this.MarketTradingHoursPeriodObject.TypeSafeMarketTradingHoursPeriodObjectID == marketTradingHoursPeriod.MarketTradingHoursPeriodObject.TypeSafeMarketTradingHoursPeriodObjectID;
        }
        return false;
    }

    public override int GetHashCode() {
        return this.MarketTradingHoursPeriodObject.Oid.GetHashCode();
    }

    DeferredValue<MarketTradingHoursTemplateModel> marketTradingHoursTemplate;

    protected override void OnTransitionFromThread(Dispatcher dispatcher, System.Runtime.CompilerServices.ConditionalWeakTable<IDispatcherAware, object> state) {
        base.OnTransitionFromThread(dispatcher, state);
        // Checking HasValue first avoids resolving the template through the cache merely to attach
        // it.
        if(this.marketTradingHoursTemplate.HasValue())
            this.MarketTradingHoursTemplate.Attach(dispatcher, state);
    }
}
