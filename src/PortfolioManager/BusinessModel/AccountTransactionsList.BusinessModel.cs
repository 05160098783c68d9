/*
 * Holds one account's transactions and computes their credit and debit totals, balance and
 * per-category breakdown, each cached lazily in a DeferredValue. Each DeferredValue gets a compute
 * function and a second callback that registers property-change watches. These watches reset the
 * cached value when transaction amounts or categories change, so the next read recomputes it. The
 * public constructor loads transactions for the state's date range. The private one wraps an
 * existing sequence and is reused to build the per-category sub-lists. Filters add predicates to
 * the base collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{
	public class AccountTransactionsList : BusinessModelCollection<IAccountTransaction>
	{
		private readonly AccountObject _accountObject;
		public DeferredValue<Account> _account;
		private DeferredValue<Money> _totalCredits;
		private DeferredValue<Money> _totalDebits;
		private DeferredValue<Money> _balance;
		private DeferredValue<Dictionary<string, AccountTransactionsList>> _groupedByCategory;
		private DeferredValue<BalanceByCategory> _balanceGroupedByCategory;

		/// <summary>
		/// The account's transactions in the state's date range.
		/// </summary>
		public AccountTransactionsList(IBusinessModelState businessModelState, AccountObject accountObject)
			: this(businessModelState, accountObject, TransactionBuilder.BuildTransactions(businessModelState, businessModelState.DataRange, accountObject))
		{
		}

		/// <summary>
		/// Shared by the public constructor and GroupedByCategory; sub-lists get the same state and
		/// account object but only their own transactions.
		/// </summary>
		private AccountTransactionsList(IBusinessModelState businessModelState, AccountObject accountObject, IEnumerable<IAccountTransaction> accountTransactions) : base(businessModelState)
		{
			_accountObject = accountObject;
			AddRange(accountTransactions);

			// Raises a TransactionsCount change whenever the collection's count changes, since
			// that property has no cache of its own.
			GetPropertyChangedLinks().WatchShallow(this, self => self.BusinessModels.Count, () => TransactionsCount);
			// The Account is resolved through the shared cache, so every list for the same account
			// object yields the same Account instance.
			_account = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, _accountObject));
			_totalCredits = new DeferredValue<Money>(() =>
			{
				var credits = new Money(Account.Currency);
				foreach (var credit in BusinessModels)
				{
					// Only strictly positive amounts count as credits; for amounts +100, -30 and
					// 0, only +100 is added.
					if ((decimal)credit.AmountInAccountCurrency <= 0)
						continue;
					credits += credit.AmountInAccountCurrency;
				}
				return credits;
			}, () =>
			{
				GetPropertyChangedLinks().WatchShallow(this, self => self.BusinessModels.Each().AmountInAccountCurrency,
					() => _totalCredits.Reset(), () => TotalCredits);
			});
			_totalDebits = new DeferredValue<Money>(() =>
			{
				var debits = new Money(Account.Currency);
				foreach (var debit in BusinessModels)
				{
					// Only strictly negative amounts are added, so TotalDebits is zero or
					// negative; for +100, -30 and 0 it sums just -30.
					if ((decimal)debit.AmountInAccountCurrency >= 0)
						continue;
					debits += debit.AmountInAccountCurrency;
				}
				return debits;
			}, () =>
			{
				GetPropertyChangedLinks().WatchShallow(this, self => self.BusinessModels.Each().AmountInAccountCurrency,
					() => _totalDebits.Reset(), () => TotalDebits);
			});
			_balance = new DeferredValue<Money>(() =>
			{
				// Unlike the category balances, this starts from the account's InitialBalance:
				// with 50 initial and amounts +100 and -30, Balance is 120.
				var sumTotal = new Money(Account.Currency, Account.InitialBalance);
				foreach (var t in BusinessModels)
				{
					sumTotal += t.AmountInAccountCurrency;
				}
				return sumTotal;
			}, () =>
			{
				GetPropertyChangedLinks().WatchShallow(this, self => self.BusinessModels.Each().AmountInAccountCurrency,
					() => _balance.Reset(), () => Balance);
			});
			_groupedByCategory = new DeferredValue<Dictionary<string, AccountTransactionsList>>(() =>
			{
				// Groups transactions by their Category key before each group is wrapped in its
				// own list.
				var accountTransactionsListsByCategory = new PropertyDependencyTree<string, IAccountTransaction>();
				var accountTransactionsBreakdownByCategory = new Dictionary<string, AccountTransactionsList>();
				foreach (IAccountTransaction accountTransaction in BusinessModels)
					accountTransactionsListsByCategory.Add(accountTransaction.Category, accountTransaction);
				foreach (var accountTransactionByCategory in accountTransactionsListsByCategory)
					accountTransactionsBreakdownByCategory.Add(accountTransactionByCategory.Key, new AccountTransactionsList(BusinessModelState, _accountObject, accountTransactionByCategory.Value));
				return accountTransactionsBreakdownByCategory;
			}, () =>
			{
				// The grouping is reset only when a transaction's Category changes, because
				// amounts do not affect which group a transaction is in.
				GetPropertyChangedLinks().WatchShallow(this, self => self.BusinessModels.Each().Category,
					() => _groupedByCategory.Reset(), () => GroupedByCategory);
			});
			// Each category balance is the sum of a sub-list's credits and debits, so the
			// account's InitialBalance is not counted in any category.
			_balanceGroupedByCategory = new DeferredValue<BalanceByCategory>(() => new BalanceByCategory(GroupedByCategory.Select(kvp => new LabeledAmount(kvp.Key, kvp.Value.TotalCredits + kvp.Value.TotalDebits))), () =>
			{
				// Recomputes when the GroupedByCategory value itself is replaced.
				GetPropertyChangedLinks().WatchShallow(this, self => self.GroupedByCategory,
					() => _balanceGroupedByCategory.Reset(), () => BalanceGroupedByCategory);
			});
		}

		public Account Account => _account.Value;
		public Money TotalCredits => _totalCredits.Value;
		public Money TotalDebits => _totalDebits.Value;
		public Money Balance => _balance.Value;
		public int TransactionsCount => BusinessModels.Count;
		public Dictionary<string, AccountTransactionsList> GroupedByCategory => _groupedByCategory.Value;
		public BalanceByCategory BalanceGroupedByCategory => _balanceGroupedByCategory.Value;

		public void AddWhereIdFilter(params ModelKey<AccountTransactionObject>[] accountTransactionObjectIds) =>
			AddFilter(accountTransaction => accountTransaction is AccountTransaction transaction && accountTransactionObjectIds.Contains(transaction.AccountTransactionObject.TypeSafeAccountTransactionObjectID));
		/// <summary>
		/// Inclusive bound; the strict variant below excludes transactions dated exactly at
		/// transactionDate.
		/// </summary>
		public void AddWhereTransactionDateLessThenEqualToFilter(DateTime transactionDate) =>
			AddFilter(accountTransaction => accountTransaction.TransactionDate <= transactionDate);
		public void AddWhereTransactionDateLessThenFilter(DateTime transactionDate) =>
			AddFilter(accountTransaction => accountTransaction.TransactionDate < transactionDate);
		/// <summary>
		/// Inclusive lower bound; pair with a less-than filter to select a date range.
		/// </summary>
		public void AddWhereTransactionDateGreaterThenEqualToFilter(DateTime transactionDate) =>
			AddFilter(accountTransaction => accountTransaction.TransactionDate >= transactionDate);
		public void AddWhereTransactionDateGreaterThenFilter(DateTime transactionDate) =>
			AddFilter(accountTransaction => accountTransaction.TransactionDate > transactionDate);
	}
}
