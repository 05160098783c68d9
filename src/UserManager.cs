/*
 * Loads user records and keeps each user's default choices. The user repository is built lazily on
 * first use and is tied to the reload-users request. Instance methods flag the default user and
 * expose collections over that same repository. Static helpers set or clear a user's default
 * market, account, brokerage formula or per-type instrument formula, notifying both the new and
 * the replaced object. Query helpers look users up directly through an XPO unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed class UserManager : DataSourceBase
{
	#region Fields

	/// <summary>
	/// This stays unbuilt until GetUsers first reads it, so creating a manager does not query
	/// users.
	/// </summary>
	private readonly DeferredValue<IObjectRepository<UserObject>> _users;

	#endregion

	#region Constructors

	public UserManager(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages) : base(unitOfWorkProvider, subscribeToMessages)
	{
		_users = CreateUsersLazyPointer(unitOfWorkProvider);

		// This registers the same reload-users request type that the repository is bound to once
		// it is built.
		RegisterWeakListener(Views.ReloadRequestType.ReloadUsers);
	}

	#endregion

	#region Properties

	private DeferredValue<IObjectRepository<UserObject>> CreateUsersLazyPointer(IUnitOfWorkProvider unitOfWorkProvider)
	{
		// This delegate runs on the first read of the value, through GetUsers. Later reads return
		// the same repository.
		return new DeferredValue<IObjectRepository<UserObject>>(() =>
		{
			var users = unitOfWorkProvider.GetObjects<UserObject>();

			// This mapping makes the repository create users through the unit-of-work constructor
			// of UserObject.
			users.AddMapping(typeof(UserObject), new ModelObjectFactory<UserObject>((uow, args) => new UserObject(uow)));

			// Binding here means only a repository that has actually been built is tied to reload
			// requests.
			BindRefresh(users, new[] { Views.ReloadRequestType.ReloadUsers });

			return users;
		});
	}

	#endregion

	#region Methods

	/// <summary>
	/// The method clears IsDefault on the first flagged user it finds, then flags the given user.
	/// For example, with A flagged and B not, SetDefaultUser(B) leaves A false and B true. Calling
	/// it on the already-flagged user clears that user and sets it again.
	/// </summary>
	public void SetDefaultUser(UserObject user)
	{
		foreach (var u in GetUsers().DatabaseModelObjectCollection)
		{
			if (u.IsDefault)
			{
				u.IsDefault = false;
				break;
			}
		}
		// This is set after the loop, so the given user ends flagged even if the loop just cleared
		// it.
		user.IsDefault = true;
	}

	public void ResetDefaultFlag(UserObject user)
	{
		// Only this user is cleared; no other user is flagged in its place.
		user.IsDefault = false;
	}

	public IModelHolder<UserObject> GetUserObjectSet()
	{
		// These collection helpers all build on the lazily loaded repository from GetUsers, so the
		// first call to any of them triggers the load.
		return GetUnitOfWorkProvider().GetObjectSet<UserObject>(GetUsers());
	}

	public IObjectCollection<UserObject, UserObject> GetChildUserCollection(UserObject user)
	{
		return GetUnitOfWorkProvider().GetChildCollection<UserObject, UserObject>(GetUsers(), user);
	}

	public IModelCollection<UserObject, UserObject> GetNestedUserCollection(UserObject user)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<UserObject, UserObject>(GetUsers(), user);
	}

	public IObjectRepository<UserObject> GetUsers()
	{
		return _users.Value;
	}

	/// <summary>
	/// Сбросить стандартный рынок
	/// </summary>
	public static void ClearDefaultMarket(UserObject user, MarketObject item)
	{
		// The item's type only selects which slot to clear. Null is passed on, so the user's
		// current default in that slot gets the change notification, whether or not it is the item
		// passed in. A null item fails at this switch.
		switch (item.MarketType)
		{
			case MarketType.Ordinary:

				SetDefaultOrdinaryMarket(user, null);
				break;
			case MarketType.FX:

				SetDefaultFxMarket(user, null);
				break;
			default:
				throw new InvalidEnumException(item.MarketType, StringResolver.GetString(-997515356));
		}
	}

	/// <summary>
	/// Сбросить стандартный счет
	/// </summary>
	public static void ClearDefaultAccount(UserObject user)
	{
		// Passing null empties the account slot; the account that was the default is notified.
		SetDefaultAccount(user, null);
	}

	/// <summary>
	/// Сбросить стандартную формулу брокерской комиссии
	/// </summary>
	public static void ClearDefaultBrokerage(UserObject user)
	{
		SetDefaultBrokerageFormula(user, null);
	}

	/// <summary>
	/// Сбросить стандартную формулу инструмента
	/// </summary>
	public static void ClearDefaultInstrument(UserObject user, InstrumentFormulaObject item)
	{
		// As with markets, the instrument type selects the slot, and the current default formula
		// in that slot is the one notified.
		switch (item.InstrumentType)
		{
			case InstrumentType.Share:

				SetDefaultShareInstrument(user, null);
				break;
			case InstrumentType.ShareMargin:

				SetDefaultShareMarginInstrument(user, null);
				break;
			case InstrumentType.Futures:

				SetDefaultFuturesInstrument(user, null);
				break;
			case InstrumentType.Forex:

				SetDefaultForexInstrument(user, null);
				break;
			default:
				throw new InvalidEnumException(item.InstrumentType, StringResolver.GetString(-997515387));
		}
	}

	/// <summary>
	/// Задать стандартный рынок
	/// </summary>
	public static void SetDefaultMarket(UserObject user, MarketObject item)
	{
		// This routes the item by its type, and each per-type setter rechecks the type. A type
		// without a case throws before the user is changed.
		switch (item.MarketType)
		{
			case MarketType.Ordinary:

				SetDefaultOrdinaryMarket(user, item);
				break;
			case MarketType.FX:

				SetDefaultFxMarket(user, item);
				break;
			default:
				throw new InvalidEnumException(item.MarketType, StringResolver.GetString(-997516196));
		}
	}

	/// <summary>
	/// Задать стандартный рынок для вкладки Обычного рынка
	/// </summary>
	private static void SetDefaultOrdinaryMarket(UserObject user, MarketObject item)
	{
		// A null item passes this check and clears the slot. A non-null item of another market
		// type throws before anything changes.
		if (item != null && item.MarketType != MarketType.Ordinary)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516251), StringResolver.GetString(-997516266), StringResolver.GetString(-997516039)), StringResolver.GetString(-997516042));

		// The old default is read before it is overwritten so that both objects can be told. The
		// new item is notified first, then the old one. If the item is already the default, it is
		// notified twice.
		var oldItem = user.DefaultOrdinaryMarketObject;
		user.DefaultOrdinaryMarketObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартный рынок для вкладки Форекс
	/// </summary>
	private static void SetDefaultFxMarket(UserObject user, MarketObject item)
	{
		if (item != null && item.MarketType != MarketType.FX)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516251), StringResolver.GetString(-997516266), StringResolver.GetString(-997516061)), StringResolver.GetString(-997516070));

		var oldItem = user.DefaultFxMarketObject;
		user.DefaultFxMarketObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные счет
	/// </summary>
	public static void SetDefaultAccount(UserObject user, AccountObject item)
	{
		// Unlike the typed setters, this accepts any account with no type check. Null clears the
		// slot.
		var oldItem = user.DefaultAccountObject;
		user.DefaultAccountObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные формулы брокерской комиссии
	/// </summary>
	public static void SetDefaultBrokerageFormula(UserObject user, BrokerageFormulaObject item)
	{
		var oldItem = user.DefaultBrokerageFormulaObject;
		user.DefaultBrokerageFormulaObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные формулы инструментов
	/// </summary>
	public static void SetDefaultInstrument(UserObject user, InstrumentFormulaObject item)
	{
		switch (item.InstrumentType)
		{
			case InstrumentType.Share:

				SetDefaultShareInstrument(user, item);
				break;
			case InstrumentType.ShareMargin:

				SetDefaultShareMarginInstrument(user, item);
				break;
			case InstrumentType.Futures:

				SetDefaultFuturesInstrument(user, item);
				break;
			case InstrumentType.Forex:

				SetDefaultForexInstrument(user, item);
				break;
			default:
				throw new InvalidEnumException(item.InstrumentType, StringResolver.GetString(-997516073));
		}
	}

	/// <summary>
	/// Задать стандартные формулы инструментов для вкладки Акции
	/// </summary>
	public static void SetDefaultShareInstrument(UserObject user, InstrumentFormulaObject item)
	{
		// The per-type setters are public and can be called directly, so each keeps its own type
		// guard. Null still clears the slot.
		if (item != null && item.InstrumentType != InstrumentType.Share)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516113), StringResolver.GetString(-997516147), StringResolver.GetString(-997515920)), StringResolver.GetString(-997515924));

		var oldItem = user.DefaultShareInstrumentFormulaObject;
		user.DefaultShareInstrumentFormulaObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные формулы инструментов для вкладки Акции в Марже
	/// </summary>
	public static void SetDefaultShareMarginInstrument(UserObject user, InstrumentFormulaObject item)
	{
		if (item != null && item.InstrumentType != InstrumentType.ShareMargin)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516113), StringResolver.GetString(-997516147), StringResolver.GetString(-997515943)), StringResolver.GetString(-997515957));

		var oldItem = user.DefaultShareMarginInstrumentFormulaObject;
		user.DefaultShareMarginInstrumentFormulaObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные формулы инструментов для вкладки Фьючерсы
	/// </summary>
	public static void SetDefaultFuturesInstrument(UserObject user, InstrumentFormulaObject item)
	{
		if (item != null && item.InstrumentType != InstrumentType.Futures)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516113), StringResolver.GetString(-997516147), StringResolver.GetString(-997515964)), StringResolver.GetString(-997515982));

		var oldItem = user.DefaultFuturesInstrumentFormulaObject;
		user.DefaultFuturesInstrumentFormulaObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	/// <summary>
	/// Задать стандартные формулы инструментов для вкладки Форекс
	/// </summary>
	public static void SetDefaultForexInstrument(UserObject user, InstrumentFormulaObject item)
	{
		if (item != null && item.InstrumentType != InstrumentType.Forex)
			throw new ArgumentException(string.Format(StringResolver.GetString(-997516229), StringResolver.GetString(-997516113), StringResolver.GetString(-997516147), StringResolver.GetString(-997515985)), StringResolver.GetString(-997516005));

		var oldItem = user.DefaultForexInstrumentFormulaObject;
		user.DefaultForexInstrumentFormulaObject = item;
		if (item != null) item.OnIsDefaultForCurrentUserChanged();
		if (oldItem != null) oldItem.OnIsDefaultForCurrentUserChanged();
	}

	public static bool HasDefaultUser(UnitOfWork session, bool inTransaction, out UserObject user)
	{
		// The inTransaction flag is passed on to XPQuery, which decides how the session's
		// uncommitted changes enter the query.
		IQueryable<UserObject> users = new XPQuery<UserObject>(session, inTransaction);
		users = users.Where(p => p.IsDefault == true);

		// Only one user is returned even if several are flagged. With no ordering, which one comes
		// back is not fixed.
		user = users.FirstOrDefault();
		return user != null;
	}

	public static IEnumerable<UserObject> FindUsersByName(UnitOfWork session, bool inTransaction, string name)
	{
		IQueryable<UserObject> users = new XPQuery<UserObject>(session, inTransaction);
		// This returns an unexecuted query, ordered oldest first by CreatedAt. Each enumeration
		// runs it against the session again.
		users = users.Where(p => p.Name == name);
		users = users.OrderBy(p => p.CreatedAt);

		return users;
	}

	public static bool TryFindUserByName(UnitOfWork session, bool inTransaction, string name, out UserObject user)
	{
		var users = FindUsersByName(session, inTransaction, name);

		// Because of the CreatedAt ordering, the earliest-created user with this name wins when
		// names repeat.
		user = users.FirstOrDefault();
		return user != null;
	}

	#endregion

	#region Overrides

	public override void OnRelevantChange()
	{
		// A repository that was never loaded is left unloaded; only one that exists is
		// refreshed. Listeners are notified either way.
		if (_users.HasValue())
			GetUsers().Refresh();

		RaiseChanged(this, EventArgs.Empty);
	}

	#endregion
}
