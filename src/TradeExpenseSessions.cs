/*
 * Gives access to trade expenses for one user, one open trade or one close trade. Each scope has a
 * lazily built main repository and two lazily queried sub-lists. The constructor chosen picks one
 * of three loader, query and factory families. Each family stores its inputs in a small holder
 * class, and that holder's method is wrapped in a DeferredValue, so no database work happens until
 * TradeExpensesSession, GetOwnedExpenses or GetRelatedExpenses is first read. The main repository
 * sends creation of new expenses to the matching factory and runs NormalizeConversionRates on
 * item-inserted and item-changed events. OnRelevantChange refreshes whichever of the three have
 * already been built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using PortfolioManager.DatabaseModel;
using Views;

public sealed partial class TradeExpenseSessions : DataSourceBase
{
	/// <summary>
	/// Set only by the user constructor and null for trade-scoped instances, so the public
	/// EnumerateExpenses then applies no user filter.
	/// </summary>
	private readonly UserObject mUserObject;
	/// <summary>
	/// Main repository, built by a loader's Load the first time TradeExpensesSession is read;
	/// readonly because every constructor assigns it directly.
	/// </summary>
	private readonly DeferredValue<IObjectRepository<TradeExpenseObject>> mTradeExpensesSession;
	
	/// <summary>
	/// Not readonly because it is assigned inside an InitializeSubSessionLazies helper, and C# only
	/// allows readonly fields to be set in a constructor or initializer.
	/// </summary>
	private DeferredValue<UnitOfWorkList<TradeExpenseObject>> mOwnedTradeExpensesSubSession;
	private DeferredValue<UnitOfWorkList<TradeExpenseObject>> mRelatedTradeExpensesSubSession;
	
	/// <summary>
	/// User scope: the repository holds every expense whose UserObject Oid matches user, and the
	/// sub-lists split those by IsAccountDifferent.
	/// </summary>
	public TradeExpenseSessions(IUnitOfWorkProvider sessionProvider, Boolean subscribeToMessages, UserObject user) : base(sessionProvider, subscribeToMessages)
	{
		// Kept for the public EnumerateExpenses, which filters by this user.
		mUserObject = user;
		mTradeExpensesSession = GetTradeExpensesSessionLazy(sessionProvider, user);
		InitializeSubSessionLazies(sessionProvider, user);
		
		// Registered after all three deferred fields are assigned, because OnRelevantChange calls
		// HasValue on each of them and needs them to be non-null.
		RegisterWeakListener(ReloadRequestType.ReloadTradeExpenses);
	}
	
	/// <summary>
	/// Open-trade scope: mUserObject stays null, and the repository and sub-lists are keyed on the
	/// open trade's Oid.
	/// </summary>
	public TradeExpenseSessions(IUnitOfWorkProvider sessionProvider, Boolean subscribeToMessages, OpenTradeBaseObject openTradeBaseObject) : base(sessionProvider, subscribeToMessages)
	{
		// Order matters only in that both deferred families must exist before the listener below
		// is registered.
		mTradeExpensesSession = GetTradeExpensesSessionLazy(sessionProvider, openTradeBaseObject);
		InitializeSubSessionLazies(sessionProvider, openTradeBaseObject);
		
		RegisterWeakListener(ReloadRequestType.ReloadTradeExpenses);
	}
	
	/// <summary>
	/// Close-trade scope, built the same way as the open-trade one but keyed on the close trade's
	/// Oid.
	/// </summary>
	public TradeExpenseSessions(IUnitOfWorkProvider sessionProvider, Boolean subscribeToMessages, CloseTradeBaseObject closeTradeBaseObject) : base(sessionProvider, subscribeToMessages)
	{
		mTradeExpensesSession = GetTradeExpensesSessionLazy(sessionProvider, closeTradeBaseObject);
		InitializeSubSessionLazies(sessionProvider, closeTradeBaseObject);
		
		RegisterWeakListener(ReloadRequestType.ReloadTradeExpenses);
	}
	
	/// <summary>
	/// Called from UserExpenseLoader.Load, so the factory is made only when the repository is first
	/// built; the repository then calls CreateExpense for each new TradeExpenseObject.
	/// </summary>
	private static ModelObjectFactory<TradeExpenseObject> CreateNewTradeExpenseObjectDelegate(UserObject userObject)
	{
		var factory = new UserExpenseFactory();
		factory.user = userObject;
		return new ModelObjectFactory<TradeExpenseObject>(factory.CreateExpense);
	}
	
	/// <summary>
	/// The loader captures this instance as owner so that Load can attach the owner's
	/// NormalizeConversionRates handlers and call BindRefresh. Nothing is queried until the
	/// DeferredValue is read.
	/// </summary>
	private DeferredValue<IObjectRepository<TradeExpenseObject>> GetTradeExpensesSessionLazy(IUnitOfWorkProvider sessionProvider, UserObject userObject)
	{
		var loader = new UserExpenseLoader();
		loader.owner = this;
		loader.user = userObject;
		loader.sessionProvider = sessionProvider;
		return new DeferredValue<IObjectRepository<TradeExpenseObject>>(new Func<IObjectRepository<TradeExpenseObject>>(loader.Load));
	}
	
	private void InitializeSubSessionLazies(IUnitOfWorkProvider sessionProvider, UserObject userObject)
	{
		// Both user sub-lists are built on the provider from GetUnitOfWorkProvider rather than the
		// parameter, unlike the trade overloads which pass sessionProvider through.
		mOwnedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(GetUnitOfWorkProvider(), userObject, true);
		mRelatedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(GetUnitOfWorkProvider(), userObject, false);
	}
	
	/// <summary>
	/// Static because it needs only its arguments. isOwned decides which side of the
	/// IsAccountDifferent split the query returns.
	/// </summary>
	private static DeferredValue<UnitOfWorkList<TradeExpenseObject>> GetTradeExpensesSubSessionLazy(IUnitOfWorkProvider sessionProvider, UserObject userObject, Boolean isOwned)
	{
		var query = new UserExpenseQuery();
		query.sessionProvider = sessionProvider;
		query.user = userObject;
		query.isOwned = isOwned;
		return new DeferredValue<UnitOfWorkList<TradeExpenseObject>>(new Func<UnitOfWorkList<TradeExpenseObject>>(query.Query));
	}
	
	/// <summary>
	/// Used by CloseTradeExpenseLoader.Load to create each new expense as a brokerage expense of
	/// that close trade.
	/// </summary>
	private static ModelObjectFactory<TradeExpenseObject> CreateNewTradeExpenseObjectDelegate(CloseTradeBaseObject closeTradeBaseObject)
	{
		var factory = new CloseTradeExpenseFactory();
		factory.closeTradeBase = closeTradeBaseObject;
		return new ModelObjectFactory<TradeExpenseObject>(factory.CreateCloseTradeExpense);
	}
	
	/// <summary>
	/// Same shape as the user overload. Only the holder type and its key, the close trade, differ.
	/// </summary>
	private DeferredValue<IObjectRepository<TradeExpenseObject>> GetTradeExpensesSessionLazy(IUnitOfWorkProvider sessionProvider, CloseTradeBaseObject closeTradeBaseObject)
	{
		var loader = new CloseTradeExpenseLoader();
		loader.owner = this;
		loader.closeTradeBase = closeTradeBaseObject;
		loader.sessionProvider = sessionProvider;
		return new DeferredValue<IObjectRepository<TradeExpenseObject>>(new Func<IObjectRepository<TradeExpenseObject>>(loader.Load));
	}
	
	/// <summary>
	/// Unlike the user overload, both sub-lists use the provider passed in.
	/// </summary>
	private void InitializeSubSessionLazies(IUnitOfWorkProvider sessionProvider, CloseTradeBaseObject closeTradeBaseObject)
	{
		mOwnedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(sessionProvider, closeTradeBaseObject, true);
		mRelatedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(sessionProvider, closeTradeBaseObject, false);
	}
	
	private static DeferredValue<UnitOfWorkList<TradeExpenseObject>> GetTradeExpensesSubSessionLazy(IUnitOfWorkProvider sessionProvider, CloseTradeBaseObject closeTradeBaseObject, Boolean isOwned)
	{
		var query = new CloseTradeExpenseQuery();
		query.sessionProvider = sessionProvider;
		query.closeTradeBase = closeTradeBaseObject;
		query.isOwned = isOwned;
		return new DeferredValue<UnitOfWorkList<TradeExpenseObject>>(new Func<UnitOfWorkList<TradeExpenseObject>>(query.Query));
	}
	
	/// <summary>
	/// Used by OpenTradeExpenseLoader.Load. It mirrors the close-trade delegate, but the factory
	/// fills OpenTradeBaseObject.
	/// </summary>
	private static ModelObjectFactory<TradeExpenseObject> CreateNewTradeExpenseObjectDelegate(OpenTradeBaseObject openTradeBaseObject)
	{
		var factory = new OpenTradeExpenseFactory();
		factory.openTradeBase = openTradeBaseObject;
		return new ModelObjectFactory<TradeExpenseObject>(factory.CreateOpenTradeExpense);
	}
	
	/// <summary>
	/// Builds the open-trade repository lazily. The loader filters on OpenTradeBaseObject.Oid.
	/// </summary>
	private DeferredValue<IObjectRepository<TradeExpenseObject>> GetTradeExpensesSessionLazy(IUnitOfWorkProvider sessionProvider, OpenTradeBaseObject openTradeBaseObject)
	{
		var loader = new OpenTradeExpenseLoader();
		loader.owner = this;
		loader.openTradeBase = openTradeBaseObject;
		loader.sessionProvider = sessionProvider;
		return new DeferredValue<IObjectRepository<TradeExpenseObject>>(new Func<IObjectRepository<TradeExpenseObject>>(loader.Load));
	}
	
	private void InitializeSubSessionLazies(IUnitOfWorkProvider sessionProvider, OpenTradeBaseObject openTradeBaseObject)
	{
		mOwnedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(sessionProvider, openTradeBaseObject, true);
		mRelatedTradeExpensesSubSession = GetTradeExpensesSubSessionLazy(sessionProvider, openTradeBaseObject, false);
	}
	
	private static DeferredValue<UnitOfWorkList<TradeExpenseObject>> GetTradeExpensesSubSessionLazy(IUnitOfWorkProvider sessionProvider, OpenTradeBaseObject openTradeBaseObject, Boolean isOwned)
	{
		var query = new OpenTradeExpenseQuery();
		query.sessionProvider = sessionProvider;
		query.openTradeBase = openTradeBaseObject;
		query.isOwned = isOwned;
		return new DeferredValue<UnitOfWorkList<TradeExpenseObject>>(new Func<UnitOfWorkList<TradeExpenseObject>>(query.Query));
	}
	
	/// <summary>
	/// Runs for both item-inserted and item-changed events of the main repository and normalises the
	/// two conversion rates of the affected expense; it assumes both rate objects are set, as every
	/// factory here sets them.
	/// </summary>
	private void NormalizeConversionRates(Object sender, ValueEventArgs<TradeExpenseObject> eventArgs)
	{
		var tradeExpenseObject = eventArgs.GetValue();
		// A rate whose source and target currency are the same object is never treated as
		// available.
		if (tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject == tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
		{
			tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
		}
		// This also catches rates flagged unavailable by the user, not only same-currency ones,
		// and pins both kinds at one.
		if (!tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable)
		{
			tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = Decimal.One;
		}
		// When the to-account rate is derived via the trade currency, it is copied from the owning
		// trade's own rate and its own availability flag is cleared, so a stored value is
		// overwritten on every item change or insert.
		if (tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate)
		{
			tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
			// Example: if the owning trade's rate is 1.10 and the to-account rate's currencies
			// differ, the expense's to-account rate becomes 1.10 and its availability flag false.
			// The last branch below then skips it, because the via-trade flag is set.
			switch (tradeExpenseObject.TradeExpenseOwnerType)
			{
				case TradeExpenseOwnerType.OpenTrade:
					tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = tradeExpenseObject.OpenTradeBaseObject.CurrencyConversionRateObject.ConversionRate;
					break;
				case TradeExpenseOwnerType.CloseTrade:
					tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = tradeExpenseObject.CloseTradeBaseObject.CurrencyConversionRateObject.ConversionRate;
					break;
				// Only open-trade and close-trade owners have a rate to copy, so any other owner
				// type throws while the via-trade flag is set.
				default:
					throw new InvalidEnumException(tradeExpenseObject.TradeExpenseOwnerType, StringResolver.GetString(-997515485));
			}
		}
		// Checked after the copy, so a same-currency to-account rate ends at one even when a trade
		// rate of, say, 1.10 was just copied.
		if (tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject == tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
		{
			tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
			tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = Decimal.One;
		}
		// An unavailable rate that is not copied from the trade is stored as one, so later
		// conversions leave the amount unchanged instead of using a stale value.
		if (!tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable && !tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate)
		{
			tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = Decimal.One;
		}
	}
	
	public IObjectRepository<TradeExpenseObject> TradeExpensesSession
	{
		// The first read runs the scope's loader Load, which fetches the matching expenses and
		// attaches the mapping and event handlers.
		get { return mTradeExpensesSession.Value; }
	}
	
	/// <summary>
	/// The first call runs the owned sub-list query, which returns expenses whose
	/// IsAccountDifferent is false.
	/// </summary>
	public SortableBindingList<TradeExpenseObject> GetOwnedExpenses()
	{
		return mOwnedTradeExpensesSubSession.Value.GetBindingList();
	}
	
	/// <summary>
	/// The first call runs the related sub-list query, which returns expenses whose
	/// IsAccountDifferent is true.
	/// </summary>
	public SortableBindingList<TradeExpenseObject> GetRelatedExpenses()
	{
		return mRelatedTradeExpensesSubSession.Value.GetBindingList();
	}
	
	/// <summary>
	/// These three views are all taken from GetUnitOfWorkProvider over the main repository, which loads it if
	/// not loaded yet.
	/// </summary>
	public IModelHolder<TradeExpenseObject> GetTradeExpenseObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<TradeExpenseObject>(TradeExpensesSession);
	}
	
	public IModelCollection<TradeExpenseObject, TradeExpenseObject> GetNestedTradeExpenseCollection(TradeExpenseObject tradeExpenseObject)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<TradeExpenseObject, TradeExpenseObject>(TradeExpensesSession, tradeExpenseObject);
	}
	
	public IObjectCollection<TradeExpenseObject, TradeExpenseObject> GetChildTradeExpenseCollection(TradeExpenseObject tradeExpenseObject)
	{
		return GetUnitOfWorkProvider().GetChildCollection<TradeExpenseObject, TradeExpenseObject>(TradeExpensesSession, tradeExpenseObject);
	}
	
	/// <summary>
	/// Passes mUserObject, so a trade-scoped instance enumerates all of its expenses in range,
	/// whatever their user.
	/// </summary>
	public IEnumerable<TradeExpenseObject> EnumerateExpenses(Boolean useStore, ITimeValidator timeValidator)
	{
		return EnumerateExpenses(useStore, mUserObject, timeValidator);
	}
	
	/// <summary>
	/// The expenses of the loaded repository, or of both sub-lists, dated within the range; with a
	/// user given, only that user's.
	/// </summary>
	private IEnumerable<TradeExpenseObject> EnumerateExpenses(Boolean useStore, UserObject userObject, ITimeValidator timeValidator)
	{
		// The source is chosen and loaded at call time, but the Where below runs only when the
		// result is enumerated. The owned and related lists split on opposite values of
		// IsAccountDifferent, so their concatenation holds each expense at most once.
		IEnumerable<TradeExpenseObject> expenses = useStore
			? (IEnumerable<TradeExpenseObject>)TradeExpensesSession.DatabaseModelObjectCollection
			: mOwnedTradeExpensesSubSession.Value.GetBindingList().Concat(mRelatedTradeExpensesSubSession.Value.GetBindingList());
		// A null user skips the user check; the time check always applies.
		return expenses.Where(expense => (userObject == null || expense.UserObject == userObject)
			&& timeValidator.IsWithinRange(expense.TransactionDateTime));
	}
	
	/// <summary>
	/// Only components that have already been built are refreshed, so a reload request never
	/// triggers a first load. Changed is raised even when none of the three was built.
	/// </summary>
	public override void OnRelevantChange()
	{
		if (mTradeExpensesSession.HasValue())
		{
			TradeExpensesSession.Refresh();
		}
		if (mOwnedTradeExpensesSubSession.HasValue())
		{
			mOwnedTradeExpensesSubSession.Value.Refresh();
		}
		if (mRelatedTradeExpensesSubSession.HasValue())
		{
			mRelatedTradeExpensesSubSession.Value.Refresh();
		}
		
		RaiseChanged(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// Creates user-scoped expenses. The two new rate objects are left with their default values,
	/// and owner type, currency and flags stay unset here.
	/// </summary>
	private sealed class UserExpenseFactory
	{
		public UserObject user;
		
		internal TradeExpenseObject CreateExpense(UnitOfWork unitOfwork, Object[] paramaters)
		{
			var newTradeExpenseObject = new TradeExpenseObject(unitOfwork);
			// The user is passed through GetModelObject together with unitOfwork, so the expense
			// refers to the user object returned for this unit of work rather than directly to the
			// one stored in the factory.
			newTradeExpenseObject.UserObject = DataSourceBase.GetModelObject<UserObject>(unitOfwork, user);
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			return newTradeExpenseObject;
		}
	}
	
	private sealed partial class OpenTradeExpenseLoader
	{
		public OpenTradeBaseObject openTradeBase;
		public IUnitOfWorkProvider sessionProvider;
		public TradeExpenseSessions owner;
		
		/// <summary>
		/// The unitOfWork argument is not used. The Oid is read each time the criteria delegate is
		/// invoked, which GetObjectsByCriteria controls.
		/// </summary>
		private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
			new BinaryOperator("OpenTradeBaseObject.Oid", openTradeBase.Oid);
		
		/// <summary>
		/// The mapping and both handlers are attached before the repository is returned, so the
		/// first TradeExpensesSession read already sees inserts created by the factory and
		/// normalised.
		/// </summary>
		internal IObjectRepository<TradeExpenseObject> Load()
		{
			var criteria = new Func<UnitOfWork, CriteriaOperator>(CreateCriteria);
			var proxyCollection = sessionProvider.GetObjectsByCriteria<TradeExpenseObject>(criteria);
			proxyCollection.AddMapping(typeof(TradeExpenseObject), CreateNewTradeExpenseObjectDelegate(openTradeBase));
			proxyCollection.AddItemInsertedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			proxyCollection.AddItemChangedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			// Ties the repository to ReloadTradeExpenses requests, the same type the constructors
			// register for.
			owner.BindRefresh<TradeExpenseObject>(proxyCollection, new ReloadRequestType[] { ReloadRequestType.ReloadTradeExpenses });
			return proxyCollection;
		}
	}
	
	private sealed partial class UserExpenseQuery
	{
		public IUnitOfWorkProvider sessionProvider;
		public UserObject user;
		public Boolean isOwned;
		/// <summary>
		/// If nothing assigns it before Query, Query fills it with BuildQuery on the first call and
		/// reuses it afterwards.
		/// </summary>
		public Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>> queryFilter;
		
		/// <summary>
		/// The first list holds the expenses booked in the owner's own account, the second those
		/// booked in another account.
		/// </summary>
		private IQueryable<TradeExpenseObject> BuildQuery(UnitOfWork unitOfWork, XPQuery<TradeExpenseObject> query) =>
			query.Where(expense => expense.UserObject.Oid == user.Oid && expense.IsAccountDifferent != isOwned);
		
		/// <summary>
		/// A unit of work is taken from the provider on every call, and the list is fully loaded by
		/// LoadAndMarkAll before it is returned.
		/// </summary>
		internal UnitOfWorkList<TradeExpenseObject> Query()
		{
			var unitOfWork = sessionProvider.GetUnitOfWork();
			if (queryFilter == null)
			{
				queryFilter = new Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>>(BuildQuery);
			}
			var subQuery = new UnitOfWorkList<TradeExpenseObject>(unitOfWork, queryFilter);
			subQuery.LoadAndMarkAll();
			return subQuery;
		}
	}
	
	/// <summary>
	/// Creates a new expense defaulted from its close trade: same user, date and account, brokerage
	/// type, and no 'different' flags set.
	/// </summary>
	private sealed class CloseTradeExpenseFactory
	{
		public CloseTradeBaseObject closeTradeBase;
		
		internal TradeExpenseObject CreateCloseTradeExpense(UnitOfWork unitOfwork, Object[] paramaters)
		{
			// The close trade is passed through GetModelObject with unitOfwork, and every value
			// copied below is read from that returned object.
			var persistenCloseTradeBaseObject = DataSourceBase.GetModelObject<CloseTradeBaseObject>(unitOfwork, closeTradeBase);
			
			var newTradeExpenseObject = new TradeExpenseObject(unitOfwork);
			newTradeExpenseObject.UserObject = persistenCloseTradeBaseObject.UserObject;
			newTradeExpenseObject.CloseTradeBaseObject = persistenCloseTradeBaseObject;
			newTradeExpenseObject.TradeExpenseOwnerType = TradeExpenseOwnerType.CloseTrade;
			newTradeExpenseObject.Name = StringResolver.GetString(-997515479);
			newTradeExpenseObject.TradeExpenseType = TradeExpenseType.Brokerage;
			newTradeExpenseObject.IsTransactionDateTimeDifferent = false;
			newTradeExpenseObject.TransactionDateTime = persistenCloseTradeBaseObject.TransactionDateTime;
			newTradeExpenseObject.IsAccountDifferent = false;
			newTradeExpenseObject.AccountObject = persistenCloseTradeBaseObject.AccountObject;
			newTradeExpenseObject.IsCurrencyDifferent = false;
			// The expense currency is the trade rate's source currency. Example: a trade rate of
			// USD to EUR at 0.9 gives an expense in USD.
			newTradeExpenseObject.CurrencyObject = persistenCloseTradeBaseObject.CurrencyConversionRateObject.SourceCurrencyObject;
			newTradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
			// The to-trade rate is an identity rate, USD to USD at one in the example, which
			// matches what NormalizeConversionRates gives for same-currency rates.
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject = newTradeExpenseObject.CurrencyObject;
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = Decimal.One;
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject = newTradeExpenseObject.CurrencyObject;
			newTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
			newTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
			// The to-account rate copies the trade's conversion, USD to EUR at 0.9 in the example.
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = newTradeExpenseObject.CurrencyObject;
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = persistenCloseTradeBaseObject.CurrencyConversionRateObject.ConversionRate;
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject = persistenCloseTradeBaseObject.CurrencyConversionRateObject.TargetCurrencyObject;
			return newTradeExpenseObject;
		}
	}
	
	private sealed class OpenTradeExpenseFactory
	{
		public OpenTradeBaseObject openTradeBase;
		
		/// <summary>
		/// Same defaults as the close-trade factory, taken from the open trade instead, with owner
		/// type OpenTrade.
		/// </summary>
		internal TradeExpenseObject CreateOpenTradeExpense(UnitOfWork unitOfwork, Object[] paramaters)
		{
			var persistenOpenTradeBaseObject = DataSourceBase.GetModelObject<OpenTradeBaseObject>(unitOfwork, openTradeBase);
			
			var newTradeExpenseObject = new TradeExpenseObject(unitOfwork);
			newTradeExpenseObject.UserObject = persistenOpenTradeBaseObject.UserObject;
			newTradeExpenseObject.OpenTradeBaseObject = persistenOpenTradeBaseObject;
			newTradeExpenseObject.TradeExpenseOwnerType = TradeExpenseOwnerType.OpenTrade;
			newTradeExpenseObject.Name = StringResolver.GetString(-997515479);
			newTradeExpenseObject.TradeExpenseType = TradeExpenseType.Brokerage;
			newTradeExpenseObject.IsTransactionDateTimeDifferent = false;
			newTradeExpenseObject.TransactionDateTime = persistenOpenTradeBaseObject.TransactionDateTime;
			newTradeExpenseObject.IsAccountDifferent = false;
			newTradeExpenseObject.AccountObject = persistenOpenTradeBaseObject.AccountObject;
			newTradeExpenseObject.IsCurrencyDifferent = false;
			// The expense currency is the open trade rate's source currency; the to-trade rate
			// below is then an identity rate in that currency.
			newTradeExpenseObject.CurrencyObject = persistenOpenTradeBaseObject.CurrencyConversionRateObject.SourceCurrencyObject;
			newTradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject = newTradeExpenseObject.CurrencyObject;
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = Decimal.One;
			newTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject = newTradeExpenseObject.CurrencyObject;
			newTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
			newTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfwork);
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = newTradeExpenseObject.CurrencyObject;
			// The to-account rate takes the open trade's rate and target currency, so amounts
			// convert the same way as the trade itself.
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = persistenOpenTradeBaseObject.CurrencyConversionRateObject.ConversionRate;
			newTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject = persistenOpenTradeBaseObject.CurrencyConversionRateObject.TargetCurrencyObject;
			return newTradeExpenseObject;
		}
	}
	
	private sealed partial class CloseTradeExpenseQuery
	{
		public IUnitOfWorkProvider sessionProvider;
		public CloseTradeBaseObject closeTradeBase;
		public Boolean isOwned;
		public Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>> queryFilter;
		
		/// <summary>
		/// The first list holds the expenses booked in the owner's own account, the second those
		/// booked in another account.
		/// </summary>
		private IQueryable<TradeExpenseObject> BuildQuery(UnitOfWork unitOfWork, XPQuery<TradeExpenseObject> query) =>
			query.Where(expense => expense.CloseTradeBaseObject.Oid == closeTradeBase.Oid && expense.IsAccountDifferent != isOwned);
		
		/// <summary>
		/// Same steps as UserExpenseQuery.Query: a fresh unit of work per call, and a filter built
		/// once and then cached.
		/// </summary>
		internal UnitOfWorkList<TradeExpenseObject> Query()
		{
			var unitOfWork = sessionProvider.GetUnitOfWork();
			if (queryFilter == null)
			{
				queryFilter = new Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>>(BuildQuery);
			}
			var subQuery = new UnitOfWorkList<TradeExpenseObject>(unitOfWork, queryFilter);
			subQuery.LoadAndMarkAll();
			return subQuery;
		}
	}
	
	private sealed partial class OpenTradeExpenseQuery
	{
		public IUnitOfWorkProvider sessionProvider;
		public OpenTradeBaseObject openTradeBase;
		public Boolean isOwned;
		public Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>> queryFilter;
		
		/// <summary>
		/// The first list holds the expenses booked in the owner's own account, the second those
		/// booked in another account.
		/// </summary>
		private IQueryable<TradeExpenseObject> BuildQuery(UnitOfWork unitOfWork, XPQuery<TradeExpenseObject> query) =>
			query.Where(expense => expense.OpenTradeBaseObject.Oid == openTradeBase.Oid && expense.IsAccountDifferent != isOwned);
		
		internal UnitOfWorkList<TradeExpenseObject> Query()
		{
			var unitOfWork = sessionProvider.GetUnitOfWork();
			if (queryFilter == null)
			{
				queryFilter = new Func<UnitOfWork, XPQuery<TradeExpenseObject>, IQueryable<TradeExpenseObject>>(BuildQuery);
			}
			var subQuery = new UnitOfWorkList<TradeExpenseObject>(unitOfWork, queryFilter);
			subQuery.LoadAndMarkAll();
			return subQuery;
		}
	}
	
	private sealed partial class UserExpenseLoader
	{
		public UserObject user;
		public IUnitOfWorkProvider sessionProvider;
		public TradeExpenseSessions owner;
		
		/// <summary>
		/// Matches on the user's Oid alone, so expenses of every owner type for that user are
		/// included.
		/// </summary>
		private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
			new BinaryOperator("UserObject.Oid", user.Oid);
		
		/// <summary>
		/// Same steps as OpenTradeExpenseLoader.Load, with the user factory as the mapping for new
		/// expenses.
		/// </summary>
		internal IObjectRepository<TradeExpenseObject> Load()
		{
			var criteria = new Func<UnitOfWork, CriteriaOperator>(CreateCriteria);
			var proxyCollection = sessionProvider.GetObjectsByCriteria<TradeExpenseObject>(criteria);
			proxyCollection.AddMapping(typeof(TradeExpenseObject), CreateNewTradeExpenseObjectDelegate(user));
			proxyCollection.AddItemInsertedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			proxyCollection.AddItemChangedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			owner.BindRefresh<TradeExpenseObject>(proxyCollection, new ReloadRequestType[] { ReloadRequestType.ReloadTradeExpenses });
			return proxyCollection;
		}
	}
	
	private sealed partial class CloseTradeExpenseLoader
	{
		public CloseTradeBaseObject closeTradeBase;
		public IUnitOfWorkProvider sessionProvider;
		public TradeExpenseSessions owner;
		
		/// <summary>
		/// Criteria for the close-trade scope, evaluated when GetObjectsByCriteria invokes the
		/// delegate.
		/// </summary>
		private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
			new BinaryOperator("CloseTradeBaseObject.Oid", closeTradeBase.Oid);
		
		/// <summary>
		/// Same steps as the other loaders, using the close-trade factory.
		/// </summary>
		internal IObjectRepository<TradeExpenseObject> Load()
		{
			var criteria = new Func<UnitOfWork, CriteriaOperator>(CreateCriteria);
			var proxyCollection = sessionProvider.GetObjectsByCriteria<TradeExpenseObject>(criteria);
			proxyCollection.AddMapping(typeof(TradeExpenseObject), CreateNewTradeExpenseObjectDelegate(closeTradeBase));
			proxyCollection.AddItemInsertedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			proxyCollection.AddItemChangedHandler(new EventHandler<ValueEventArgs<TradeExpenseObject>>(owner.NormalizeConversionRates));
			owner.BindRefresh<TradeExpenseObject>(proxyCollection, new ReloadRequestType[] { ReloadRequestType.ReloadTradeExpenses });
			return proxyCollection;
		}
	}
	
	private sealed class AccountExpenseFilter
	{
		public AccountObject account;
		public ITimeValidator filter;
	}
	
	private sealed class UserExpenseFilter
	{
		public UserObject user;
		public ITimeValidator filter;
	}
	
	private sealed class UserLoadContext
	{
		public UnitOfWork unitOfWork;
		public UserExpenseLoader loader;
	}
	
	private sealed class CloseLoadContext
	{
		public UnitOfWork unitOfWork;
		public CloseTradeExpenseLoader loader;
	}
	
	private sealed class OpenQueryContext
	{
		public UnitOfWork unitOfWork;
		public OpenTradeExpenseQuery query;
	}
	
	private sealed class OpenLoadContext
	{
		public UnitOfWork unitOfWork;
		public OpenTradeExpenseLoader loader;
	}
	
	private sealed class CloseQueryContext
	{
		public UnitOfWork unitOfWork;
		public CloseTradeExpenseQuery query;
	}
	
	private sealed class UserQueryContext
	{
		public UnitOfWork unitOfWork;
		public UserExpenseQuery query;
	}
}
