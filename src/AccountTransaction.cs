using PortfolioManager.BusinessModel;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using static System.FormattableString;

/// <summary>
/// Wraps an AccountTransactionObject; linked objects and signed amounts are computed on first
/// access and then kept.
/// </summary>
public sealed class AccountTransaction : BusinessModelItem, IAccountTransaction, IBusinessModelMember, IDispatcherAware
{
   private readonly AccountTransactionObject _accountTransactionObject;
   private DeferredValue<Account> _lazyAccount;
   private DeferredValue<ICurrencyConversionRate> _lazyCurrencyConversionRate;
   private DeferredValue<Money> _lazyTransactionAmount;
   private DeferredValue<Money> _lazyTransactionAmountInAccountCurrency;

   public AccountTransaction(IBusinessModelState businessModelState, AccountTransactionObject accountTransactionObject)
      : base(businessModelState)
   {
      _accountTransactionObject = accountTransactionObject;
      SetUpLazyVariables();
   }

   private void SetUpLazyVariables()
   {
      // Related objects come from the shared cache, so transactions pointing at the same rate or
      // account share one instance.
      _lazyCurrencyConversionRate = new DeferredValue<ICurrencyConversionRate>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(BusinessModelState, _accountTransactionObject.CurrencyConversionRateObject));
      _lazyAccount = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, _accountTransactionObject.AccountObject));
      _lazyTransactionAmount = new DeferredValue<Money>(() =>
      {
         // Debits are negated and credits kept as stored, so a stored 50 debit yields -50 and sums
         // over an account net out.
         var amount = _accountTransactionObject.AccountTransactionType == AccountTransactionType.Credit ? _accountTransactionObject.Amount : _accountTransactionObject.Amount * decimal.MinusOne;
         return new Money(CurrencyConversionRate.SourceCurrency, amount);
      });

      _lazyTransactionAmountInAccountCurrency = new DeferredValue<Money>(() =>
      {
         var amount = _accountTransactionObject.AccountTransactionType == AccountTransactionType.Credit ? _accountTransactionObject.Amount : _accountTransactionObject.Amount * decimal.MinusOne;
         // The signed amount is multiplied by the stored rate, e.g. a -50 debit at rate 1.2 gives
         // -60 in the target currency.
         return new Money(CurrencyConversionRate.TargetCurrency, amount * _accountTransactionObject.CurrencyConversionRateObject.ConversionRate);
      });
   }

   /// <summary>
   /// Gets the instance of the <see cref="AccountTransactionObject"/> that this class wraps around as its data model.
   /// </summary>
   public AccountTransactionObject AccountTransactionObject => _accountTransactionObject;

   /// <summary>
   /// Gets the <see cref="Account"/> this transaction belongs to.
   /// </summary>
   public Account Account => _lazyAccount.Value;

   /// <summary>
   /// Gets the <see cref="DateTime"/> this transaction took place on.
   /// </summary>
   public DateTime TransactionDate => _accountTransactionObject.TransactionDate;

   /// <summary>
   /// Gets the <see cref="ICurrencyConversionRate"/> at the time of this transaction.
   /// </summary>
   public ICurrencyConversionRate CurrencyConversionRate => _lazyCurrencyConversionRate.Value;

   /// <summary>
   /// Gets <see cref="Money"/> object in the currency of this transaction.
   /// </summary>
   public Money Amount => _lazyTransactionAmount.Value;

   /// <summary>
   /// Gets <see cref="Money"/> object in the currency of the account.
   /// </summary>
   public Money AmountInAccountCurrency => _lazyTransactionAmountInAccountCurrency.Value;

   /// <summary>
   /// Gets the category of this transaction.
   /// </summary>
   public string Category => _accountTransactionObject.Category;

   /// <summary>
   /// Gets an optional description for this transaction.
   /// </summary>
   public string Description => _accountTransactionObject.Description;

   /// <summary>
   /// Two transactions are equal when their typed object IDs match, regardless of which instance
   /// loaded them.
   /// </summary>
   public override bool Equals(Object obj)
   {
      if (obj == null || GetType() != obj.GetType())
      {
         return false;
      }

      var accountTransaction = (AccountTransaction)obj;
      return _accountTransactionObject.TypeSafeAccountTransactionObjectID == accountTransaction.AccountTransactionObject.TypeSafeAccountTransactionObjectID;
   }

   /// <summary>
   /// The hash uses Oid while Equals compares the typed ID, so both must identify the same record
   /// for dictionary lookups to work.
   /// </summary>
   public override int GetHashCode() => _accountTransactionObject.Oid.GetHashCode();

   protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
   {
      base.OnTransitionFromThread(dispatcher, state);

      // Only an account already loaded is re-attached; checking HasValue first avoids forcing the
      // lazy load during a thread transition.
      if (_lazyAccount.HasValue())
      {
         Account.Attach(dispatcher, state);
      }
   }
}
