using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

/// <summary>
/// The trading hours periods of one market trading hours template, loaded on first use; new
/// periods are created in the given unit of work and belong to the template.
/// </summary>
public sealed class SessionProvider : DataSourceBase
{
	private readonly DeferredValue<IObjectRepository<MarketTradingHoursPeriodObject>> periods;
	private readonly MarketTradingHoursTemplateObject template;

	public SessionProvider(IUnitOfWorkProvider provider, bool subscribeToMessages, MarketTradingHoursTemplateObject template)
		: base(provider, subscribeToMessages)
	{
		this.template = template;
		this.periods = new DeferredValue<IObjectRepository<MarketTradingHoursPeriodObject>>(LoadPeriods);
	}

	private IObjectRepository<MarketTradingHoursPeriodObject> LoadPeriods()
	{
		IObjectRepository<MarketTradingHoursPeriodObject> repository = GetUnitOfWorkProvider().GetObjectsByCriteria<MarketTradingHoursPeriodObject>(
			unitOfWork => new BinaryOperator("MarketTradingHoursTemplateObject.Oid", template.Oid));
		repository.AddMapping(typeof(MarketTradingHoursPeriodObject), new ModelObjectFactory<MarketTradingHoursPeriodObject>(CreatePeriod));
		return repository;
	}

	/// <summary>
	/// The template is looked up again in the given unit of work, so the period never points at an
	/// object from another session.
	/// </summary>
	private MarketTradingHoursPeriodObject CreatePeriod(UnitOfWork unitOfWork, object[] args)
	{
		MarketTradingHoursPeriodObject period = new MarketTradingHoursPeriodObject(unitOfWork);
		period.MarketTradingHoursTemplateObject = GetModelObject<MarketTradingHoursTemplateObject>(unitOfWork, template);
		return period;
	}

	public IUnitOfWorkProvider GetSession()
	{
		return GetUnitOfWorkProvider();
	}

	public IObjectRepository<MarketTradingHoursPeriodObject> GetPeriodRepository()
	{
		return periods.Value;
	}

	public IModelHolder<MarketTradingHoursPeriodObject> GetPeriodObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<MarketTradingHoursPeriodObject>(GetPeriodRepository());
	}

	public IModelCollection<MarketTradingHoursPeriodObject, MarketTradingHoursPeriodObject> GetNestedPeriodCollection(MarketTradingHoursPeriodObject period)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<MarketTradingHoursPeriodObject, MarketTradingHoursPeriodObject>(GetPeriodRepository(), period);
	}

	public override void OnRelevantChange()
	{
		if (periods.HasValue())
		{
			GetPeriodRepository().Refresh();
		}
		RaiseChanged(this, EventArgs.Empty);
	}
}
