using System;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using Views;

/// <summary>
/// Exposes currency conversion maps to editors, building the repository only on first use and
/// refreshing it when maps are reloaded.
/// </summary>
public sealed class CurrencyConversionMapProvider : DataSourceBase
{
	private readonly DeferredValue<IObjectRepository<CurrencyConversionMapObject>>
		CurrencyConversionMapsLazyAccessObject;

	public CurrencyConversionMapProvider(
		IUnitOfWorkProvider _UnitOfWorkProvider, bool subscribeToMessages)
		: base(_UnitOfWorkProvider, subscribeToMessages)
	{
		CurrencyConversionMapsLazyAccessObject =
			CreateCurrencyConversionMapsLazyAccess(_UnitOfWorkProvider);
		// Listens for the same reload event the repository is bound to, so OnRelevantChange runs
		// when conversion maps change.
		RegisterWeakListener(ReloadRequestType.ReloadCurrencyConversionMaps);
	}

	private DeferredValue<IObjectRepository<CurrencyConversionMapObject>>
		CreateCurrencyConversionMapsLazyAccess(
			IUnitOfWorkProvider _UnitOfWorkProvider)
	{
		// Runs once, on the first read of Value; the mapping and refresh binding are set up on
		// that repository and not before.
		Func<IObjectRepository<CurrencyConversionMapObject>> CurrencyConversionMapsLazyAccessFunc
			= () =>
			  {
				  IObjectRepository<CurrencyConversionMapObject> repository
					  = _UnitOfWorkProvider.GetObjects<CurrencyConversionMapObject>();
				  // Registers a factory so new map objects are created in the requesting unit of
				  // work.
				  repository.AddMapping(typeof(CurrencyConversionMapObject),
					  new ModelObjectFactory<CurrencyConversionMapObject>(
						  (unitOfWork, args) => new CurrencyConversionMapObject(unitOfWork)));
				  BindRefresh(repository,
					  new[] { ReloadRequestType.ReloadCurrencyConversionMaps });
				  return repository;
			  };
		DeferredValue<IObjectRepository<CurrencyConversionMapObject>> CurrencyConversionMapsLazyAccess
			= new DeferredValue<IObjectRepository<CurrencyConversionMapObject>>(
				CurrencyConversionMapsLazyAccessFunc);
		return CurrencyConversionMapsLazyAccess;
	}

	public IObjectRepository<CurrencyConversionMapObject> GetMaps()
	{
		return CurrencyConversionMapsLazyAccessObject.Value;
	}

	public IModelHolder<CurrencyConversionMapObject> GetMapObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<CurrencyConversionMapObject>(GetMaps());
	}

	public IObjectCollection<CurrencyConversionMapObject, CurrencyConversionMapObject> GetChildMapCollection(
		CurrencyConversionMapObject map)
	{
		return GetUnitOfWorkProvider()
			.GetChildCollection<CurrencyConversionMapObject, CurrencyConversionMapObject>(GetMaps(), map);
	}

	public IModelCollection<CurrencyConversionMapObject, CurrencyConversionMapObject> GetNestedMapCollection(
		CurrencyConversionMapObject map)
	{
		return GetUnitOfWorkProvider()
			.GetNestedCollection<CurrencyConversionMapObject, CurrencyConversionMapObject>(GetMaps(), map);
	}

	public static ChangeLogWriter<CurrencyConversionMapObject> CreateChangeLogWriter(UserObject user,
		IObjectEvents<CurrencyConversionMapObject> objectEvents)
	{
		return new ChangeLogWriter<CurrencyConversionMapObject>(user, true,
			StringResolver.GetString(-997517783), objectEvents);
	}

	/// <summary>
	/// Matches on currency codes, so source and target order matters: a query for USD to EUR never
	/// returns an EUR to USD map.
	/// </summary>
	public static IQueryable<CurrencyConversionMapObject> QueryByCurrencyPair(UnitOfWork unitOfWork,
		bool inTransaction, string sourceCode, string targetCode)
	{
		XPQuery<CurrencyConversionMapObject> query
			= new XPQuery<CurrencyConversionMapObject>(unitOfWork, inTransaction);
		return query.Where(map => map.SourceCurrencyObject.Code == sourceCode
			&& map.TargetCurrencyObject.Code == targetCode);
	}

	/// <summary>
	/// Returns the first match only; if several maps share a pair, which one comes back is not
	/// fixed. Returns false with map set to null when none exists.
	/// </summary>
	public static bool TryFindByCurrencyPair(UnitOfWork unitOfWork, bool inTransaction, string sourceCode,
		string targetCode, out CurrencyConversionMapObject map)
	{
		IQueryable<CurrencyConversionMapObject> query
			= QueryByCurrencyPair(unitOfWork, inTransaction, sourceCode, targetCode);
		map = query.FirstOrDefault();
		return map != null;
	}

	/// <summary>
	/// Skips the repository when it was never built, so a reload event does not force it into
	/// existence.
	/// </summary>
	public override void OnRelevantChange()
	{
		if (CurrencyConversionMapsLazyAccessObject.HasValue())
		{
			CurrencyConversionMapsLazyAccessObject.Value.Refresh();
		}
		RaiseChanged(this, EventArgs.Empty);
	}
}
