/*
 * Exposes the transactions of one account as a repository that is built only when first needed. On
 * first access, the repository queries transactions by the account's Oid and gets a factory for
 * new rows. Each new row gets a rate of one from the account's currency to itself. Insert and
 * change handlers are attached, and the repository is bound to ReloadAccountTransactions
 * refreshes. The set, nested-collection and child-collection getters all wrap that same repository
 * through the unit-of-work provider. OnRelevantChange refreshes it only if it already exists.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Views;

public sealed partial class AccountTransactionsView : DataSourceBase
{
	/// <summary>
	/// Deferred so that no query runs until GetTransactions first reads Value; after that, every
	/// getter shares the same repository.
	/// </summary>
	private readonly DeferredValue<IObjectRepository<AccountTransactionObject>> accountTransactionObjectsLazy;
	/// <summary>
	/// Holds the account as returned by GetModelObject, not the constructor argument itself;
	/// EnumerateTransactions compares rows to this instance with ==.
	/// </summary>
	private readonly AccountObject accountObject;

	public AccountTransactionsView(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, AccountObject accountObject) : base(unitOfWorkProvider, subscribeToMessages)
	{
		// Must run before the next line, which captures this.accountObject for the filter and the
		// factory.
		this.accountObject = GetModelObject<AccountObject>(accountObject);
		this.accountTransactionObjectsLazy = CreateTransactionsLazy(unitOfWorkProvider, this.accountObject);

		RegisterWeakListener(ReloadRequestType.ReloadAccountTransactions);
	}

	/// <summary>
	/// For example, a new transaction on an account in some currency X gets a fresh rate object
	/// converting X to X at 1.
	/// </summary>
	private static ModelObjectFactory<AccountTransactionObject> _CreateFactory(AccountObject accountObjectArgument)
	{
		return new ModelObjectFactory<AccountTransactionObject>((unitOfWork, factoryArguments) =>
		{
			AccountTransactionObject accountTransactionObject = new AccountTransactionObject(unitOfWork);
			// Resolved in the unit of work that creates the transaction, so the new row and its
			// account belong to the same session.
			AccountObject accountObject = DataSourceBase.GetModelObject<AccountObject>(unitOfWork, accountObjectArgument);
			accountTransactionObject.AccountObject = accountObject;
			accountTransactionObject.CurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfWork);
			accountTransactionObject.CurrencyConversionRateObject.SourceCurrencyObject = accountObject.CurrencyObject;
			accountTransactionObject.CurrencyConversionRateObject.TargetCurrencyObject = accountObject.CurrencyObject;
			accountTransactionObject.CurrencyConversionRateObject.ConversionRate = decimal.One;
			return accountTransactionObject;
		});
	}

	/// <summary>
	/// Matches rows whose account Oid equals the given account's Oid.
	/// </summary>
	private static CriteriaOperator _GetFilter(UnitOfWork session, AccountObject accountObject) =>
		new BinaryOperator("AccountObject.Oid", accountObject.Oid);

	/// <summary>
	/// The account's transactions, all of them or only those dated within the range.
	/// </summary>
	private IEnumerable<AccountTransactionObject> _EnumerateTransactions(bool includeAll, AccountObject accountObject, ITimeValidator timeValidator) =>
		GetTransactions().DatabaseModelObjectCollection.Where(transaction => transaction.AccountObject == accountObject
			&& (includeAll || timeValidator.IsWithinRange(transaction.TransactionDate)));

	/// <summary>
	/// Only builds the delegate; the query, mapping, handlers and refresh binding all happen when
	/// Value is first read.
	/// </summary>
	private DeferredValue<IObjectRepository<AccountTransactionObject>> CreateTransactionsLazy(IUnitOfWorkProvider unitOfWorkProvider, AccountObject accountObjectArgument)
	{
		Func<IObjectRepository<AccountTransactionObject>> result = () =>
		{
			IObjectRepository<AccountTransactionObject> value = unitOfWorkProvider.GetObjectsByCriteria<AccountTransactionObject>(session => _GetFilter(session, accountObjectArgument));

			// New objects of this type created through the repository go through the factory, so
			// they start attached to the account with a rate of one.
			value.AddMapping(typeof(AccountTransactionObject), _CreateFactory(accountObjectArgument));

			// Both insert and change rerun the check, so a rate edited while the currencies match
			// is pushed back to one.
			value.AddItemInsertedHandler(new EventHandler<ValueEventArgs<AccountTransactionObject>>(_RecalculateConversionRate));
			value.AddItemChangedHandler(new EventHandler<ValueEventArgs<AccountTransactionObject>>(_RecalculateConversionRate));

			// Lets ReloadAccountTransactions requests refresh this repository once it exists.
			BindRefresh<AccountTransactionObject>(value, new ReloadRequestType[] { ReloadRequestType.ReloadAccountTransactions });

			return value;
		};
		return new DeferredValue<IObjectRepository<AccountTransactionObject>>(result);
	}

	/// <summary>
	/// Acts only when source and target currency are the same object; a rate of 1.5 on X-to-X
	/// becomes 1, while an X-to-Y rate is left as entered.
	/// </summary>
	private void _RecalculateConversionRate(object sender, ValueEventArgs<AccountTransactionObject> args)
	{
		CurrencyConversionRateObject currencyConversionRateObject = args.GetValue().CurrencyConversionRateObject;
		if (currencyConversionRateObject.SourceCurrencyObject == currencyConversionRateObject.TargetCurrencyObject)
			currencyConversionRateObject.ConversionRate = decimal.One;
	}

	public IObjectRepository<AccountTransactionObject> GetTransactions()
	{
		return accountTransactionObjectsLazy.Value;
	}
	/// <summary>
	/// Each of these three getters forces the deferred repository to be built.
	/// </summary>
	public IModelHolder<AccountTransactionObject> GetTransactionObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<AccountTransactionObject>(GetTransactions());
	}
	public IModelCollection<AccountTransactionObject, AccountTransactionObject> GetNestedTransactionCollection(AccountTransactionObject fromObject)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<AccountTransactionObject, AccountTransactionObject>(GetTransactions(), fromObject);
	}
	public IObjectCollection<AccountTransactionObject, AccountTransactionObject> GetChildTransactionCollection(AccountTransactionObject fromObject)
	{
		return GetUnitOfWorkProvider().GetChildCollection<AccountTransactionObject, AccountTransactionObject>(GetTransactions(), fromObject);
	}
	/// <summary>
	/// Static, so it depends only on its arguments and not on any view's account.
	/// </summary>
	public static ChangeLogWriter<AccountTransactionObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<AccountTransactionObject> objectEvents)
	{
		return new ChangeLogWriter<AccountTransactionObject>(userObject, false, StringResolver.GetString(-997518631), objectEvents);
	}
	/// <summary>
	/// Filters in memory over the loaded collection; when includeAll is true, timeValidator is
	/// never consulted.
	/// </summary>
	public IEnumerable<AccountTransactionObject> EnumerateTransactions(bool includeAll, ITimeValidator timeValidator)
	{
		return _EnumerateTransactions(includeAll, accountObject, timeValidator);
	}

	/// <summary>
	/// The list is refreshed only if the repository already exists, so a change notification never
	/// forces the deferred query to run.
	/// </summary>
	public override void OnRelevantChange()
	{
		if (accountTransactionObjectsLazy.HasValue())
			GetTransactions().Refresh();

		// Listeners are notified even when the repository was never built.
		RaiseChanged(this, EventArgs.Empty);
	}
}
