/*
 * Gives access to currency records through a repository that is built on first use, plus static
 * lookups by name or code. The constructor stores only a factory for the repository. The first
 * call to GetCurrencyHolder, directly or through the set and collection getters, runs it: the
 * factory adds the object mapping, hooks the code handler and binds refresh to currency reload
 * requests. Inserted or changed currencies get their code upper-cased.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed class CurrencySource : DataSourceBase {
	private readonly DeferredValue<IObjectRepository<CurrencyObject>> currencyRepository;

	public CurrencySource(IUnitOfWorkProvider provider, bool subscribeToMessages)
		: base(provider, subscribeToMessages) {
		// Only the factory is stored here; no repository is built and nothing is queried until
		// GetCurrencyHolder is first called.
		this.currencyRepository = CreateCurrencyRepository(provider);
		RegisterWeakListener(Views.ReloadRequestType.ReloadCurrencies);
	}

	private DeferredValue<IObjectRepository<CurrencyObject>> CreateCurrencyRepository(IUnitOfWorkProvider provider) {
		DeferredValue<IObjectRepository<CurrencyObject>> result = new DeferredValue<IObjectRepository<CurrencyObject>>(() => {
			IObjectRepository<CurrencyObject> repository = provider.GetObjects<CurrencyObject>();
			repository.AddMapping(typeof(CurrencyObject), new ModelObjectFactory<CurrencyObject>((session, args) => new CurrencyObject(session)));
			// The same handler is hooked for both insert and change, so a code is normalised
			// whichever way it reaches the repository.
			repository.AddItemInsertedHandler(new EventHandler<ValueEventArgs<CurrencyObject>>(OnCurrencyChanged));
			repository.AddItemChangedHandler(new EventHandler<ValueEventArgs<CurrencyObject>>(OnCurrencyChanged));
			BindRefresh<CurrencyObject>(repository, new[] { Views.ReloadRequestType.ReloadCurrencies });
			return repository;
		});
		return result;
	}

	private void OnCurrencyChanged(object sender, ValueEventArgs<CurrencyObject> e) {
		// The currency and then its code pass through MapIfNotDefault, and the result is written
		// back to Code; for example, a code entered as "eur" is stored as "EUR".
		e.GetValue().Code = FunctionalExtensions.MapIfNotDefault(
			FunctionalExtensions.MapIfNotDefault(e.GetValue(), currency => currency.Code),
			code => code.ToUpperInvariant());
	}

	//Function to fetch the entities of CurrencyObject.
	public IModelHolder<CurrencyObject> GetCurrencyObjectSet() {
		// Calling GetCurrencyHolder here builds the repository if it does not exist yet, so
		// reading the set triggers the deferred setup.
		return GetUnitOfWorkProvider().GetObjectSet<CurrencyObject>(GetCurrencyHolder());
	}

	public IObjectCollection<CurrencyObject, CurrencyObject> GetChildCurrencyCollection(CurrencyObject currency) {
		return GetUnitOfWorkProvider().GetChildCollection<CurrencyObject, CurrencyObject>(GetCurrencyHolder(), currency);
	}

	public IModelCollection<CurrencyObject, CurrencyObject> GetNestedCurrencyCollection(CurrencyObject currency) {
		return GetUnitOfWorkProvider().GetNestedCollection<CurrencyObject, CurrencyObject>(GetCurrencyHolder(), currency);
	}

	public IObjectRepository<CurrencyObject> GetCurrencyHolder() {
		return this.currencyRepository.Value;
	}

	public static IQueryable<CurrencyObject> QueryByName(UnitOfWork session, bool inTransaction, string name) {
		// The input is cut to its first 64 characters, and both sides are upper-cased so the match
		// ignores case. Sorting by CreatedAt puts the oldest record first, which TryGetByName
		// relies on.
		var FindQuery = from currency in new XPQuery<CurrencyObject>(session, inTransaction)
						where currency.Name.ToUpper() == StringExtensions.Truncate(name, 64).ToUpper()
						orderby (currency.CreatedAt)
						select currency;
		return FindQuery;
	}

	public static IQueryable<CurrencyObject> QueryByCode(UnitOfWork session, bool inTransaction, string code) {
		// Same matching as QueryByName, but the input code is cut to 12 characters before
		// comparison.
		var FindQuery = from currency in new XPQuery<CurrencyObject>(session, inTransaction)
						where currency.Code.ToUpper() == StringExtensions.Truncate(code, 12).ToUpper()
						orderby (currency.CreatedAt)
						select currency;
		return FindQuery;
	}

	public static bool TryGetByName(UnitOfWork session, bool inTransaction, string name, out CurrencyObject currency) {
		var query = QueryByName(session, inTransaction, name);
		// When names or codes are duplicated, the oldest match is returned; when nothing matches,
		// it returns false with currency set to null.
		currency = query.FirstOrDefault();
		return currency != null;
	}

	public static bool TryGetByCode(UnitOfWork session, bool inTransaction, string code, out CurrencyObject currency) {
		var query = QueryByCode(session, inTransaction, code);
		// As in TryGetByName, the oldest matching code wins, and a miss returns false with
		// currency set to null.
		currency = query.FirstOrDefault();
		return currency != null;
	}

	/// <summary>
	/// Called on a relevant change. The list is refreshed only if the repository was already built,
	/// so a reload never forces the lazy load; listeners are told of the change in either case.
	/// </summary>
	public override void OnRelevantChange() {
		if (currencyRepository.HasValue()) {
			GetCurrencyHolder().Refresh();
		}
		RaiseChanged(this, EventArgs.Empty);
	}
}
