/*
 * Sets up an editing page for a single currency conversion map object. The map is created through
 * the repository, then handed to the base view model together with the repository's unit-of-work
 * provider. A change log writer is also built for the current session user over the same
 * repository.
 */
using PortfolioManager.DatabaseModel;

public sealed class CurrencyConversionMapPage : CurrencyMapViewModelBase<CurrencyMapView>
{
	private readonly IObjectRepository<CurrencyConversionMapObject> repository;
	private readonly ChangeLogWriter<CurrencyConversionMapObject> changeLogWriter;

	public CurrencyConversionMapPage(CurrencyMapView view, ViewContext2 context, IObjectRepository<CurrencyConversionMapObject> repository) : base(view, context, repository.GetUnitOfWorkProvider(), CurrencyConversionMapPage.CreateMap(repository))
	{
		this.repository = repository;
		// Session.UserObject is read here, so a session user is expected to exist when the page is
		// constructed.
		this.changeLogWriter = CurrencyConversionMapProvider.CreateChangeLogWriter(Session.UserObject, this.repository);
	}

	public override string Title
	{
		get
		{
			return "Register Incoming Dividends";
		}
	}

	private static CurrencyConversionMapObject CreateMap(IObjectRepository<CurrencyConversionMapObject> repository)
	{
		// An empty argument array is passed, so the object is created without constructor
		// arguments.
		return repository.CreateObject<CurrencyConversionMapObject>(new object[0]);
	}
}
