/*
 * Represents one account transaction as an immutable business-model item. The constructor stores
 * the date, rate, category and description, and computes both the amount in the rate's source
 * currency and its converted value. The account itself is resolved from the business-model cache
 * only when Account is first read. Equality and hashing use only the transaction id and account
 * key. When the item moves to another dispatcher, the account is attached too, but only if it has
 * already been resolved.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class AccountTransaction2 : BusinessModelItem, IAccountTransaction, IBusinessModelMember, IDispatcherAware
{
    private readonly AccountObject _accountDto;
    /// <summary>
    /// The key is captured at construction so that Equals and GetHashCode never need to resolve the
    /// account.
    /// </summary>
    private readonly ModelKey<AccountObject> _accountKey;

    private readonly long _transactionId;

    private readonly DeferredValue<Account> _account;
    private readonly DateTime _date;
    private readonly ICurrencyConversionRate _conversionRate;
    private readonly Money _amount;
    private readonly Money _amountInAccountCurrency;
    private readonly string _category;
    private readonly string _description;

    /// <summary>
    /// The amount is in the rate's source currency; its account-currency value is the amount
    /// times the rate, in the rate's target currency.
    /// </summary>
    public AccountTransaction2(IBusinessModelState state, long transactionId, AccountObject accountObject, DateTime date, ICurrencyConversionRate conversionRate, decimal amount, string category, string description)
        : base(state)
    {
        _accountDto = accountObject;
        _accountKey = accountObject.TypeSafeAccountObjectID;
        _transactionId = transactionId;
        // Deferred, so the cache lookup runs on the first read of Account and not while the
        // transaction is being built.
        _account = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, _accountDto));
        _date = date;
        _conversionRate = conversionRate;
        _amount = new Money(conversionRate.SourceCurrency, amount);
        // For example, an amount of 100 at a rate of 1.1 gives 110 in the target currency. The
        // product is computed once here and never recomputed.
        _amountInAccountCurrency = new Money(conversionRate.TargetCurrency, amount * conversionRate.ConversionRate);
        _category = category;
        _description = description;
    }

    public Account Account => _account.Value;

    public DateTime TransactionDate => _date;

    public ICurrencyConversionRate CurrencyConversionRate => _conversionRate;

    public Money Amount => _amount;

    public Money AmountInAccountCurrency => _amountInAccountCurrency;

    public string Category => _category;

    public string Description => _description;

    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        var other = (AccountTransaction2) obj;
        // Amount, date, category and description are ignored, so two instances with the same id
        // and account key compare equal.
        return _transactionId == other._transactionId && _accountKey == other._accountKey;
    }

    public override int GetHashCode()
    {
        // Built from the same two fields that Equals compares, so equal instances hash alike.
        return HashCombiner.Combine(_accountKey.GetHashCode(), _transactionId.GetHashCode());
    }

    protected override void OnTransitionFromThread(
        Dispatcher toDispatcher,
        ConditionalWeakTable<IDispatcherAware, object> state)
    {
        base.OnTransitionFromThread(toDispatcher, state);
        // Reading Account here would force the cache lookup during the transition, so only an
        // account that is already resolved gets attached.
        if (_account.HasValue())
        {
            Account.Attach(toDispatcher, state);
        }
    }
}
