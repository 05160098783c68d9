/*
 * Wraps a stored trade expense record as a business model item, exposing its fields and its amount
 * in expense, trade and account currencies. The expense amount is computed once at construction as
 * the stored amount times a fee factor. The account, both conversion rates and both converted
 * amounts are built from lambdas over the shared business model cache and currency converter and
 * read through deferred values. Equality rests on the record's identifier.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class TradeExpenseModel : BusinessModelItem, ITradeExpense, IBusinessModelMember, IDispatcherAware
{
  /// <summary>
  /// Multiplier applied to the stored amount; the first constructor uses one, which leaves the
  /// amount unchanged.
  /// </summary>
  private readonly decimal m_fee;
  private readonly PortfolioManager.DatabaseModel.TradeExpenseObject m_tradeExpenseObject;
  private DeferredValue<Account> m_account;
  private Money m_money;
  private DeferredValue<Money> m_amountInAccountCurrency;
  private DeferredValue<Money> m_amountInTradeCurrency;
  private DeferredValue<ICurrencyConversionRate> m_toTradeCurrencyCurrencyConversionRate;
  private DeferredValue<ICurrencyConversionRate> m_toAccountCurrencyCurrencyConversionRate;

  public TradeExpenseModel(IBusinessModelState businessModelState, PortfolioManager.DatabaseModel.TradeExpenseObject tradeExpenseObject) : base(businessModelState)
  {
    m_tradeExpenseObject = tradeExpenseObject;
    m_fee = decimal.One;
    Initialize();
  }

  public TradeExpenseModel(IBusinessModelState businessModelState, PortfolioManager.DatabaseModel.TradeExpenseObject tradeExpenseObject, decimal fee) : base(businessModelState)
  {
    m_tradeExpenseObject = tradeExpenseObject;
    m_fee = fee;
    Initialize();
  }

  private void Initialize()
  {
    // None of these lambdas is called here; they run whenever their deferred values evaluate them.
    m_account = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, m_tradeExpenseObject.AccountObject));

    m_toTradeCurrencyCurrencyConversionRate =
      new DeferredValue<ICurrencyConversionRate>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(
        BusinessModelState, m_tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject));

    m_toAccountCurrencyCurrencyConversionRate =
      new DeferredValue<ICurrencyConversionRate>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(
        BusinessModelState, m_tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject));

    // Amount is fixed here: a stored amount of 200 with a fee of 0.5 gives 100 in the record's
    // currency.
    m_money = new Money(m_tradeExpenseObject.CurrencyObject, m_tradeExpenseObject.Amount * m_fee);

    m_amountInTradeCurrency = new DeferredValue<Money>(() =>
      {
        // A rate whose source and target currencies match needs no conversion, so the final branch
        // wraps Amount in a new Money.
        if (m_toTradeCurrencyCurrencyConversionRate.Value.SourceCurrency != m_toTradeCurrencyCurrencyConversionRate.Value.TargetCurrency)
        {
          // When the record's own rate is available it is applied directly: 100 at a rate of 1.2
          // gives 120 in the target currency, and a null amount stays null.
          if (m_tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable)
          {
            var moneyCurrency = m_toTradeCurrencyCurrencyConversionRate.Value.TargetCurrency;
            decimal? moneyAmount = m_money.Value;
            decimal conversionRate = m_toTradeCurrencyCurrencyConversionRate.Value.ConversionRate;
            return new Money(moneyCurrency, moneyAmount == null ? (decimal?) null : moneyAmount.Value * conversionRate);
          }

          // Otherwise the shared currency converter supplies the rate, looked up at the expense's
          // transaction date.
          return BusinessModelState.CurrencyConverter.Convert(Amount, m_toTradeCurrencyCurrencyConversionRate.Value.TargetCurrency, m_tradeExpenseObject.TransactionDateTime);
        }

        return new Money(Amount);
      });

    m_amountInAccountCurrency = new DeferredValue<Money>(() =>
      {
        // When the account rate is flagged as going via the trade currency, both rates are
        // multiplied in: 100 at 1.2 and then 0.9 gives 108 in the account currency.
        if (m_tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate)
        {
          return new Money(
            m_toAccountCurrencyCurrencyConversionRate.Value.TargetCurrency,
            (Amount.Value * m_toTradeCurrencyCurrencyConversionRate.Value.ConversionRate) * m_toAccountCurrencyCurrencyConversionRate.Value.ConversionRate);
        }

        // Otherwise only the account rate is applied to the expense amount; a null amount gives a
        // null result through lifted decimal multiplication.
        decimal? amount = Amount.Value * m_toAccountCurrencyCurrencyConversionRate.Value.ConversionRate;
        return new Money(m_toAccountCurrencyCurrencyConversionRate.Value.TargetCurrency, amount);
      });
  }

  public PortfolioManager.DatabaseModel.TradeExpenseObject TradeExpenseObject
  {
    get { return m_tradeExpenseObject; }
  }

  public string Name
  {
    get { return m_tradeExpenseObject.Name; }
  }

  public TradeExpenseType TradeExpenseType
  {
    get { return m_tradeExpenseObject.TradeExpenseType; }
  }

  public bool IsTransactionDateTimeDifferent
  {
    get { return m_tradeExpenseObject.IsTransactionDateTimeDifferent; }
  }

  public DateTime TransactionDateTime
  {
    get { return m_tradeExpenseObject.TransactionDateTime; }
  }

  public bool IsAccountDifferent
  {
    get { return m_tradeExpenseObject.IsAccountDifferent; }
  }

  public PortfolioManager.BusinessModel.Account Account
  {
    get { return m_account.Value; }
  }

  public bool IsCurrencyDifferent
  {
    get { return m_tradeExpenseObject.IsCurrencyDifferent; }
  }

  public Money Amount
  {
    get { return m_money; }
  }

  public Money AmountInAccountCurrency
  {
    get { return m_amountInAccountCurrency.Value; }
  }

  public Money AmountInTradeCurrency
  {
    get { return m_amountInTradeCurrency.Value; }
  }

  public ICurrencyConversionRate ToTradeCurrencyCurrencyConversionRate
  {
    get { return m_toTradeCurrencyCurrencyConversionRate.Value; }
  }

  public ICurrencyConversionRate ToAccountCurrencyCurrencyConversionRate
  {
    get { return m_toAccountCurrencyCurrencyConversionRate.Value; }
  }

  public override bool Equals(object obj)
  {
    // Two models are equal only when they have the same runtime type and their records share
    // TypeSafeTradeExpenseObjectID.
    if (obj != null && GetType() == obj.GetType())
    {
      var otherTradeExpenseObject = (TradeExpenseModel) obj;
      return TradeExpenseObject.TypeSafeTradeExpenseObjectID == otherTradeExpenseObject.TradeExpenseObject.TypeSafeTradeExpenseObjectID;
    }

    return false;
  }

  public override int GetHashCode()
  {
    return HashCombiner.Combine(0, TradeExpenseObject.Oid.GetHashCode());
  }
}
