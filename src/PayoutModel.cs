/*
 * Wraps one payout record as a business model item with its payment amount in two currencies. The
 * income base, account and conversion rate models come from the shared business model cache
 * through deferred values. Amount and AmountInAccountCurrency are computed once in Initialize,
 * using the conversion rate object's source and target currencies. Because the account-currency
 * amount reads CurrencyConversionRate, that deferred value is resolved during construction.
 * PayoutDate is read from the linked income base record, and equality follows the payout record
 * ID.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.BusinessModel;

public sealed class PayoutModel : BusinessModelItem
{
	#region Member Variables
	private readonly PayoutObject _payoutObject;

	private DeferredValue<IncomeBaseModel> _incomeBase;
	private DeferredValue<Account> _account;
	private DeferredValue<CurrencyConversionRateModel> _currencyConversionRate;
	private Money _amount;
	private Money _amountInAccountCurrency;
	#endregion

	#region Constructors
	public PayoutModel(IBusinessModelState businessModelState, PayoutObject payoutObject)
		: base(businessModelState)
	{
		_payoutObject = payoutObject;

		Initialize();
	}

	private void Initialize()
	{
		_incomeBase = new DeferredValue<IncomeBaseModel>(() => BusinessModelState.BusinessModelCache.GetOrCreateIncomeBase(BusinessModelState, PayoutObject.IncomeBaseObject));
		_account = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, PayoutObject.AccountObject));
		// This must be assigned before the amounts below are computed, because the
		// account-currency amount reads the conversion rate through it.
		_currencyConversionRate = new DeferredValue<CurrencyConversionRateModel>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(BusinessModelState, PayoutObject.CurrencyConversionRateObject));

		_amount = new Money(PayoutObject.CurrencyConversionRateObject.SourceCurrencyObject, PayoutObject.Amount);
		// Multiplies the record's Amount by the model's ConversionRate and tags the result with
		// the target currency. For example, an Amount of 100 at a rate of 1.25 gives 125. Both
		// Money fields are set only here and are not recomputed after construction.
		_amountInAccountCurrency = new Money(PayoutObject.CurrencyConversionRateObject.TargetCurrencyObject, PayoutObject.Amount * CurrencyConversionRate.ConversionRate);
	}

	[System.Diagnostics.Conditional("DEBUG")]
	private void AssertIntegrity(PayoutObject payoutObject)
	{
	}
	#endregion

	#region Properties
	public PayoutObject PayoutObject
	{
		get { return _payoutObject; }
	}

	public IncomeBaseModel IncomeBase
	{
		get { return _incomeBase.Value; }
	}

	public Account Account
	{
		get { return _account.Value; }
	}

	public CurrencyConversionRateModel CurrencyConversionRate
	{
		get { return _currencyConversionRate.Value; }
	}

	public DateTime PayoutDate
	{
		get { return PayoutObject.IncomeBaseObject.IncomePaymentDate; }
	}

	public Money Amount
	{
		get { return _amount; }
	}

	public Money AmountInAccountCurrency
	{
		get { return _amountInAccountCurrency; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Two payouts are equal only when both are PayoutModel instances with the same typed payout
	/// record ID. Null or any other runtime type gives false.
	/// </summary>
	public override Boolean Equals(Object obj)
	{
		if ((obj != null) && (GetType() == obj.GetType()))
		{
			PayoutModel other = (PayoutModel)obj;

			return PayoutObject.TypeSafePayoutObjectID == other.PayoutObject.TypeSafePayoutObjectID;
		}

		return false;
	}

	public override Int32 GetHashCode()
	{
		return (PayoutObject.Oid.GetHashCode());
	}

	protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, Object> state)
	{
		// Only the account and the income base are attached, and each only when HasValue shows it
		// was already produced.
		base.OnTransitionFromThread(dispatcher, state);

		if (_account.HasValue())	// LARGE_ARTIFICIAL_TRANSITION_OPTIMIZATION
			this.Account.Attach(dispatcher, state);
		if (_incomeBase.HasValue())	// LARGE_ARTIFICIAL_TRANSITION_OPTIMIZATION
			this.IncomeBase.Attach(dispatcher, state);
	}
	#endregion
}
