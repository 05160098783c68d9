/*
 * Represents one sell-side trade expense whose amount comes from evaluating a stored formula
 * against a parameter dictionary that is filled from the trade. Initialize builds the formula
 * runner and the parameters, then sets up three lazily computed values: the raw amount, and that
 * amount in trade and in account currency. A parameter change resets the raw amount and raises a
 * change for Amount. The two converted values watch Amount and their conversion rates and are
 * reset when either changes. Date, account and account rate are all taken from the trade's sell
 * side.
 */
namespace PortfolioManager.BusinessModel
{
    public class ComputedSellTradeExpense : BusinessModelItem, ITradeExpense, IBusinessModelMember, IDispatcherAware
    {
        /// <summary>
        /// The trade this expense belongs to. It feeds the parameters, the account and the sell
        /// date and rate, and it is moved along with this object on a dispatcher transition.
        /// </summary>
        private readonly TradeBase _tradeBase;

        /// <summary>
        /// Evaluates the expense formula. It is built and configured once in Initialize, and then
        /// run each time the cached amount is recomputed.
        /// </summary>
        private FormulaRunner _transformExpression;

        private ObservableDictionary<string, object> _parameters;

        private readonly PortfolioManager.DatabaseModel.TradeExpenseFormulaObject _tradeExpenseFormulaObject;

        private System.DateTime _transactionDateTime;

        /// <summary>
        /// Cached formula result. It is recomputed only after RefreshAmount resets it, and the two
        /// converted amounts read it through Amount.
        /// </summary>
        private DeferredValue<Money> _amount;

        private ICurrencyConversionRate _toTradeCurrencyCurrencyConversionRate;

        private ICurrencyConversionRate _toAccountCurrencyCurrencyConversionRate;

        private DeferredValue<Money> _amountInAccountCurrency;

        private DeferredValue<Money> _amountInTradeCurrency;

        public ComputedSellTradeExpense(IBusinessModelState businessModelState, TradeBase tradeBase,
                                        PortfolioManager.DatabaseModel.TradeExpenseFormulaObject tradeExpenseFormulaObject)
            : base(businessModelState)
        {
            _tradeExpenseFormulaObject = tradeExpenseFormulaObject;
            _tradeBase = tradeBase;
            // Date and account rate are taken from the trade's sell side; the sell rate runs from
            // the trade currency, so the trade rate keeps the fee in that currency at 1.
            _transactionDateTime = tradeBase.SelectedSellDateTime;
            _toAccountCurrencyCurrencyConversionRate = tradeBase.SelectedSellCurrencyConversionRate;
            _toTradeCurrencyCurrencyConversionRate = new CustomCurrencyConversionRate(businessModelState, tradeBase.SelectedSellCurrencyConversionRate.SourceCurrency, decimal.One, tradeBase.SelectedSellCurrencyConversionRate.SourceCurrency);
            // Initialize runs last because it reads _tradeBase and both conversion rates, which
            // have to be assigned first.
            Initialize(tradeExpenseFormulaObject);
        }

        private void Initialize(PortfolioManager.DatabaseModel.TradeExpenseFormulaObject tradeExpenseFormulaObject)
        {
            _transformExpression = new FormulaRunner(BusinessModelState, tradeExpenseFormulaObject.FormulaObject);
            // The runner is constructed from the formula object's formula and then given the
            // trade-expense formula. This happens before any evaluation, so every later Evaluate
            // uses the configured runner.
            _transformExpression.ApplyTradeExpenseFormula(tradeExpenseFormulaObject);

            Parameters = new ObservableDictionary<string, object>(true);

            // The trade is written against Parameters before any handler is attached.
            // RefreshAmount calls _amount.Reset() and _amount is only assigned further down, so
            // subscribing first would let this write reach a null field.
            TradeExportRows.WriteTradeRows(
                _tradeBase,
                ChartSeriesFactory.Yield(Parameters));

            Parameters.CollectionChanged
                += Parameters_CollectionChanged;
            // Changes to existing entries also refresh the amount, not only additions and removals
            // reported through CollectionChanged.
            Parameters.AddItemChanged((o, args) => RefreshAmount());

            // Evaluates the formula against the current parameters. Only a successful, numeric
            // result becomes a valued Money. A double result is passed through
            // TryToNullableDecimal and a decimal is taken as it is. For example, a formula
            // yielding 2.5 with no separate fee currency gives 2.5 in the trade's source currency.
            _amount = new DeferredValue<Money>(() =>
                                                   {
                                                       var evaluationResult =
                                                           _transformExpression.Evaluate(
                                                               Parameters);

                                                       if (evaluationResult.GetKind()
                                                           == ResultState.Success)
                                                       {
                                                           var formulaValue =
                                                               evaluationResult.Value;

                                                           if (formulaValue
                                                                   .IsNumeric())
                                                           {
                                                               var realValue =
                                                                   formulaValue.IsDouble()
                                                                       ? NullableDecimalConverter
                                                                           .TryToNullableDecimal(
                                                                               formulaValue
                                                                                   .GetDouble())
                                                                       : (decimal?)
                                                                       formulaValue
                                                                           .GetDecimal();

                                                               // Without a separate fee currency the amount is in
                                                               // the trade rate's source currency. Otherwise it
                                                               // uses the currency set on the formula object.
                                                               return
                                                                   !IsCurrencyDifferent
                                                                       ? new Money(
                                                                           ToTradeCurrencyCurrencyConversionRate
                                                                               .SourceCurrency,
                                                                           realValue
                                                                       )
                                                                       : new Money(
                                                                           TradeExpenseFormulaObject
                                                                               .CurrencyObject,
                                                                           realValue
                                                                       );
                                                           }
                                                       }

                                                       // A failed evaluation or a non-numeric result yields
                                                       // a Money that carries only the trade currency, even
                                                       // when the fee has its own currency.
                                                       return
                                                           new Money(
                                                               ToTradeCurrencyCurrencyConversionRate
                                                                   .SourceCurrency);
                                                   }
            );

            // Without a separate fee currency the known trade rate is applied directly, e.g. 10 at
            // rate 1.2 gives 12 in the target currency; with one, the converter looks up the rate
            // for the transaction date.
            _amountInTradeCurrency = new DeferredValue<Money>(() =>
                                                                  {
                                                                      if (!IsCurrencyDifferent)
                                                                          return
                                                                              new Money(
                                                                                  ToTradeCurrencyCurrencyConversionRate
                                                                                      .TargetCurrency,
                                                                                  Amount.Value
                                                                                  * ToTradeCurrencyCurrencyConversionRate
                                                                                      .ConversionRate
                                                                              );

                                                                      return
                                                                          BusinessModelState.CurrencyConverter
                                                                                            .Convert(
                                                                                                Amount,
                                                                                                ToTradeCurrencyCurrencyConversionRate
                                                                                                    .TargetCurrency,
                                                                                                TransactionDateTime
                                                                                            );
                                                                  },
                                                              () =>
                                                                  {
                                                                      // The watches are set up by the second delegate. A
                                                                      // change of the trade rate or of Amount resets this
                                                                      // cache, with AmountInTradeCurrency passed as the
                                                                      // dependent value.
                                                                      GetPropertyChangedLinks()
                                                                          .WatchShallow(
                                                                              this,
                                                                              model => model
                                                                                  .ToTradeCurrencyCurrencyConversionRate,
                                                                              () => _amountInTradeCurrency.Reset(),
                                                                              () => AmountInTradeCurrency);

                                                                      GetPropertyChangedLinks()
                                                                          .WatchShallow(
                                                                              this,
                                                                              model => model.Amount,
                                                                              () => _amountInTradeCurrency.Reset(),
                                                                              () => AmountInTradeCurrency);
                                                                  }
            );

            // Same pattern for the account currency, using the sell-side rate taken in the
            // constructor. For example, an amount of 5 at rate 0.9 gives 4.5 in the rate's target
            // currency. A separate fee currency goes through the converter on TransactionDateTime
            // instead.
            _amountInAccountCurrency = new DeferredValue<Money>(() =>
                                                                    {
                                                                        if (!IsCurrencyDifferent)
                                                                            return
                                                                                new Money(
                                                                                    ToAccountCurrencyCurrencyConversionRate
                                                                                        .TargetCurrency,
                                                                                    Amount.Value
                                                                                    * ToAccountCurrencyCurrencyConversionRate
                                                                                        .ConversionRate
                                                                                );

                                                                        return
                                                                            BusinessModelState.CurrencyConverter
                                                                                              .Convert(
                                                                                                  Amount,
                                                                                                  ToAccountCurrencyCurrencyConversionRate
                                                                                                      .TargetCurrency,
                                                                                                  TransactionDateTime
                                                                                              );
                                                                    },
                                                                () =>
                                                                    {
                                                                        // A new account rate or a new Amount resets this
                                                                        // cache, and AmountInAccountCurrency is passed as
                                                                        // the dependent value.
                                                                        GetPropertyChangedLinks()
                                                                            .WatchShallow(
                                                                                this,
                                                                                model => model
                                                                                    .ToAccountCurrencyCurrencyConversionRate,
                                                                                () => _amountInAccountCurrency.Reset(),
                                                                                () => AmountInAccountCurrency);

                                                                        GetPropertyChangedLinks()
                                                                            .WatchShallow(
                                                                                this,
                                                                                model => model.Amount,
                                                                                () => _amountInAccountCurrency.Reset(),
                                                                                () => AmountInAccountCurrency);
                                                                    }
            );
        }

        private void Parameters_CollectionChanged(object sender,
                                                  System.Collections.Specialized.
                                                   NotifyCollectionChangedEventArgs
                                                      eventArgs)
        {
            RefreshAmount();
        }

        /// <summary>
        /// Shared by both parameter handlers. The reset must come before the notification, so that
        /// anything reading Amount in response to the event gets a freshly evaluated value. The
        /// Amount watches on the converted caches are driven by this notification.
        /// </summary>
        private void RefreshAmount()
        {
            _amount.Reset();

            RaisePropertyChanged(
                () => PortfolioManager.Util.Binding.BindableObject.NameOf(() => Amount),
                new { Amount });
        }

        /// <summary>
        /// Filled from the trade in Initialize. Editing it after that re-evaluates the formula
        /// through the handlers attached there.
        /// </summary>
        public ObservableDictionary<string, object> Parameters
        {
            get => _parameters;

            private set => _parameters = value;
        }

        public PortfolioManager.DatabaseModel.TradeExpenseFormulaObject TradeExpenseFormulaObject
            => _tradeExpenseFormulaObject;

        public string Name => TradeExpenseFormulaObject.Name;

        public PortfolioManager.DatabaseModel.TradeExpenseType TradeExpenseType
            => TradeExpenseFormulaObject.TradeExpenseType;

        /// <summary>
        /// Always false. The expense uses the trade's sell date as its transaction date.
        /// </summary>
        public bool IsTransactionDateTimeDifferent => false;

        public System.DateTime TransactionDateTime
        {
            get => _transactionDateTime;

            set => SetProperty(ref _transactionDateTime, value,
                               () => PortfolioManager.Util.Binding.BindableObject.NameOf(
                                   () => TransactionDateTime),
                               new { TransactionDateTime });
        }

        /// <summary>
        /// Always false. The account is fixed to the trade's credit account.
        /// </summary>
        public bool IsAccountDifferent => false;

        public Account Account => _tradeBase.CreditAccount;

        public bool IsCurrencyDifferent => TradeExpenseFormulaObject.IsCurrencyDifferent;

        /// <summary>
        /// Reading this triggers the formula evaluation when the cache has been reset.
        /// </summary>
        public Money Amount => _amount.Value;

        /// <summary>
        /// Both rate setters go through SetProperty. That raises the change which the
        /// converted-amount watches use to reset their caches.
        /// </summary>
        public ICurrencyConversionRate ToTradeCurrencyCurrencyConversionRate
        {
            get => _toTradeCurrencyCurrencyConversionRate;

            set => SetProperty(
                ref _toTradeCurrencyCurrencyConversionRate, value,
                () => PortfolioManager.Util.Binding.BindableObject.NameOf(
                    () => ToTradeCurrencyCurrencyConversionRate),
                new { ToTradeCurrencyCurrencyConversionRate });
        }

        public ICurrencyConversionRate ToAccountCurrencyCurrencyConversionRate
        {
            get => _toAccountCurrencyCurrencyConversionRate;

            set => SetProperty(
                ref _toAccountCurrencyCurrencyConversionRate, value,
                () => PortfolioManager.Util.Binding.BindableObject.NameOf(
                    () => ToAccountCurrencyCurrencyConversionRate),
                new { ToAccountCurrencyCurrencyConversionRate });
        }

        public Money AmountInAccountCurrency => _amountInAccountCurrency.Value;

        public Money AmountInTradeCurrency => _amountInTradeCurrency.Value;

        /// <summary>
        /// Two instances are equal when they have the same concrete type and their formula objects
        /// have the same type-safe ID. Any other object compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && GetType() == obj.GetType())
            {
                var other = (ComputedSellTradeExpense)obj;

                return TradeExpenseFormulaObject.TypeSafeTradeExpenseFormulaObjectID
                       ==
                       other.TradeExpenseFormulaObject.TypeSafeTradeExpenseFormulaObjectID;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash is built from the formula object's Oid, combined with the seed 1.
            return HashCombiner.Combine(1, TradeExpenseFormulaObject.Oid.GetHashCode());
        }

        /// <summary>
        /// The base transition runs first, and then the owning trade is attached to the new
        /// dispatcher. The same objectsVisited table is passed along to it.
        /// </summary>
        protected override void OnTransitionFromThread(System.Windows.Threading.Dispatcher newThreadDispatcher,
                                                       System.Runtime.CompilerServices.
                                                        ConditionalWeakTable<IDispatcherAware, object>
                                                           objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            _tradeBase.Attach(newThreadDispatcher, objectsVisited);
        }
    }
}
