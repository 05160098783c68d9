/*
 * Wraps one open-trade record, or one closed slice of a trade, in a bindable model that derived
 * trade kinds build their profit, risk and exposure figures on. Both constructors funnel into
 * Initialize, which sets up lazy loaders for the related accounts, ticker, notes, conversion rates
 * and expense lists. It also seeds the real, ticker and alternative sell inputs. Each of four
 * Selected*Type switches picks which source feeds the sell date, price, conversion rate and
 * expenses. Setters push changes of the active source into the computed-expense calculator, but
 * only once that calculator has been loaded; the property links keep the Selected* values and
 * DaysHeld raising change notices.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Util.Binding;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;

namespace PortfolioManager.BusinessModel
{
  public abstract class TradeBase : BusinessModelItem
  {
    #region ReadOnly Member Variables

    /// <summary>
    /// Only set by the constructors; the open-trade record is the one source both open and closed
    /// trades share.
    /// </summary>
    private readonly OpenTradeBaseObject? _openTradeBaseObject;
    /// <summary>
    /// Stay null for an open trade, so the CloseTrade* properties are only usable when Sold is
    /// true.
    /// </summary>
    private readonly CloseTradeBaseObject? _closeTradeBaseObject;
    private readonly CloseTradeQuantityObject? _closeTradeQuantityObject;

    #endregion ReadOnly Member Variables


    #region Member Variables (LoadRelatedObjects)

    /// <summary>
    /// Each related object is built on first read of its property, so constructing a trade touches
    /// none of these lookups.
    /// </summary>
    private DeferredValue<Account>? _debitAccount;
    private DeferredValue<Account>? _creditAccount;
    private DeferredValue<TradeGroupSelector>? _tradeGroups;
    private DeferredValue<TradingNotesList>? _openTradingNotes;
    private DeferredValue<TradingNotesList>? _closeTradingNotes;
    private DeferredValue<TickerBase>? _ticker;

    #endregion Member Variables (LoadRelatedObjects)

    private decimal _quantity;
    /// <summary>
    /// Editable copy of the sell conversion rate, used when the ticker is the selected rate source.
    /// </summary>
    private DeferredValue<CustomCurrencyConversionRate>? _tickerCurrencyConversionRate;
    /// <summary>
    /// Ticker date and price start equal to the sell date and price in Initialize and then change
    /// through their setters.
    /// </summary>
    private DateTime _tickerPriceDateTime;
    private Money _tickerPrice;

    #region Member Variables (TradeExpenses)

    /// <summary>
    /// Forced during Initialize itself, because the buy, cost basis, target and stop-loss amounts
    /// need its source currency.
    /// </summary>
    public DeferredValue<ICurrencyConversionRate> _buyCurrencyConversionRate;

    private Money _buyPrice;
    private Money _costBasisPrice;
    private DeferredValue<NonPendingTradeExpenseList>? _buyTradeExpenses;
    private DeferredValue<ICurrencyConversionRate>? _sellCurrencyConversionRate;
    private DateTime _sellDateTime;
    private Money _sellPrice;
    private DeferredValue<NonPendingTradeExpenseList>? _sellTradeExpenses;
    private DeferredValue<ComputedSellTradeExpenseList>? _computedSellTradeExpenses;
    /// <summary>
    /// The lambda for this value reads _sellCurrencyConversionRate, which Initialize assigns later;
    /// deferring it means that field is set by the time the value is first read.
    /// </summary>
    private DeferredValue<CustomCurrencyConversionRate>? _alternativeSellCurrencyConversionRate;
    private DateTime _alternativeSellDateTime;
    private Money _alternativeSellPrice;

    /// <summary>
    /// These four choices drive the Selected* switch properties; a closed trade starts on Real for
    /// all four, and an open trade starts on Computed expenses and Ticker for the others.
    /// </summary>
    private SellTradeExpensesType _selectedSellTradeExpensesType;
    private SellDateTimeType _selectedSellDateTimeType;
    private SellPriceType _selectedSellPriceType;
    private SellCurrencyConversionRateType _selectedSellCurrencyConversionRateType;

    #endregion Member Variables (TradeExpenses)

    /// <summary>
    /// Fixed by the chosen constructor and decides which branch of Initialize runs.
    /// </summary>
    private readonly bool _sold;
    #region Member Variables (LoadComputedProperties)

    /// <summary>
    /// Sum of buy expenses and the selected sell expenses, cleared through the watch set up in
    /// LoadTotalExpenses.
    /// </summary>
    private DeferredValue<Money>? _totalExpenses;

    public bool _hasStopLoss;
    private Money _stopLoss;
    public bool _hasTarget;
    private Money _target;

    #endregion Member Variables (LoadComputedProperties)

    #region Properties (Computed, Abstract)

    /// <summary>
    /// Derived trade kinds supply these results; the base class only provides the buy and selected
    /// sell inputs they draw on.
    /// </summary>
    public abstract Money ProfitLoss
    {
      get;
    }

    public abstract decimal? PercentProfitLoss
    {
      get;
    }

    public abstract Money BuyNetAmount
    {
      get;
    }

    public abstract Money SellNetAmount
    {
      get;
    }

    public abstract Money Margin
    {
      get;
    }

    public abstract Money InitialMarketExposure
    {
      get;
    }

    public abstract Money FinalMarketExposure
    {
      get;
    }

    public abstract Money OriginalRisk
    {
      get;
    }

    public abstract Money ValueAtRisk
    {
      get;
    }

    public abstract decimal? RiskToRewardRatio
    {
      get;
    }

    #endregion Properties (Computed, Abstract)

    #region Constructors

    /// <summary>
    /// Builds a still-open trade with a given quantity; close-trade expenses get a ratio of 1
    /// because there is no close record to scale.
    /// </summary>
    protected TradeBase(IBusinessModelState businessModelState, OpenTradeBaseObject openTradeBaseObject, decimal quantity, decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio) : base(businessModelState)
    {
      _sold = false;

      _openTradeBaseObject = openTradeBaseObject;

      Initialize(quantity, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio, 1);
      InitializePropertyLinking();
    }

    /// <summary>
    /// Builds a closed slice whose quantity comes from the close-quantity record; the two
    /// adjustment ratios scale the buy price and expenses and the close ratio scales the sell
    /// expenses.
    /// </summary>
    public TradeBase(IBusinessModelState businessModelState, OpenTradeBaseObject openTradeBaseObject, decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio, CloseTradeQuantityObject closeTradeQuantityObject, CloseTradeBaseObject closeTradeBaseObject, decimal closeTradeExpensesAdjustmentRatio) : base(businessModelState)
    {
      _sold = true;

      _openTradeBaseObject = openTradeBaseObject;
      _closeTradeBaseObject = closeTradeBaseObject;
      _closeTradeQuantityObject = closeTradeQuantityObject;

      Initialize(closeTradeQuantityObject.Quantity, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio, closeTradeExpensesAdjustmentRatio);
      InitializePropertyLinking();
    }

    /// <summary>
    /// Order matters: the sold or open branch must set SellDateTime and SellPrice before the
    /// alternative and ticker values are copied from them below.
    /// </summary>
    private void Initialize(decimal quantity, decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio, decimal closeTradeExpensesAdjustmentRatio)
    {
      Quantity = quantity;

      // The debit account is always the open record's account; for an open trade the credit side
      // reuses this same deferred instance.
      _debitAccount = new DeferredValue<Account>(() => BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, OpenTradeBaseObject.AccountObject));
      _tradeGroups = new DeferredValue<TradeGroupSelector>(LoadTradeGroups);
      _openTradingNotes = new DeferredValue<TradingNotesList>(LoadOpenTradingNotes);

      _buyCurrencyConversionRate = new DeferredValue<ICurrencyConversionRate>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(BusinessModelState, OpenTradeBaseObject.CurrencyConversionRateObject));
      // Buy expenses are scaled by the open-expense ratio, so a partial slice carries only its
      // share of them.
      _buyTradeExpenses = new DeferredValue<NonPendingTradeExpenseList>(() => new NonPendingTradeExpenseList(BusinessModelState, OpenTradeBaseObject.CurrencyConversionRateObject.SourceCurrencyObject, OpenTradeBaseObject.CurrencyConversionRateObject.TargetCurrencyObject, OpenTradeBaseObject.TradeExpenseObjects, openTradeExpensesAdjustmentRatio));

      _alternativeSellCurrencyConversionRate = new DeferredValue<CustomCurrencyConversionRate>(() => new CustomCurrencyConversionRate(BusinessModelState, _sellCurrencyConversionRate.Value));  // Just say it's the exact currency conversion rate we sold at so the user can change it to something else if they wish.

      if (Sold)
      {
        _ticker = new DeferredValue<TickerBase>(LoadTickerForHistoricalTrade);
        _creditAccount = new DeferredValue<Account>(LoadCreditAccount);
        _closeTradingNotes = new DeferredValue<TradingNotesList>(LoadCloseTradingNotes);

        // Closed trades read the price, target and stop loss from the open-quantity record tied to
        // this close, not the current one, so an earlier quantity state is kept.
        _buyPrice = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, CloseTradeQuantityObject.OpenTradeQuantityObject.Price);
        // Cost basis is the buy price times the price adjustment ratio; for example a price of 10
        // with a ratio of 0.5 gives 5.
        _costBasisPrice = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, CloseTradeQuantityObject.OpenTradeQuantityObject.Price * openTradePriceAdjustmentRatio);
        _hasTarget = CloseTradeQuantityObject.OpenTradeQuantityObject.HasTarget;
        _target = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, CloseTradeQuantityObject.OpenTradeQuantityObject.Target);
        _hasStopLoss = CloseTradeQuantityObject.OpenTradeQuantityObject.HasStopLoss;
        _stopLoss = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, CloseTradeQuantityObject.OpenTradeQuantityObject.StopLoss);

        _selectedSellTradeExpensesType = SellTradeExpensesType.Real;
        _selectedSellCurrencyConversionRateType = SellCurrencyConversionRateType.Real;
        _selectedSellDateTimeType = SellDateTimeType.Real;
        _selectedSellPriceType = SellPriceType.Real;

        _sellDateTime = CloseTradeBaseObject.TransactionDateTime;
        _sellCurrencyConversionRate = new DeferredValue<ICurrencyConversionRate>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(BusinessModelState, CloseTradeBaseObject.CurrencyConversionRateObject));
        // Reading Value here loads the sell rate at once to get the currency the sell price is
        // stated in.
        _sellPrice = new Money(_sellCurrencyConversionRate.Value.SourceCurrency, CloseTradeBaseObject.Price);
        _sellTradeExpenses = new DeferredValue<NonPendingTradeExpenseList>(() => new NonPendingTradeExpenseList(BusinessModelState, _sellCurrencyConversionRate.Value.SourceCurrency, _sellCurrencyConversionRate.Value.TargetCurrency, CloseTradeBaseObject.TradeExpenseObjects, closeTradeExpensesAdjustmentRatio));
      }
      else
      {
        _ticker = new DeferredValue<TickerBase>(LoadTicker);
        // Sharing the same DeferredValue means an open trade's debit and credit resolve to one
        // account object, and loading either loads both.
        _creditAccount = _debitAccount;
        _closeTradingNotes = new DeferredValue<TradingNotesList>(LoadEmptyCloseTradingNotes);

        // An open trade takes its figures from the current open-quantity record.
        _buyPrice = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Price);
        _costBasisPrice = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Price * openTradePriceAdjustmentRatio);
        _hasTarget = OpenTradeBaseObject.CurrentOpenTradeQuantityObject.HasTarget;
        _target = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Target);
        _hasStopLoss = OpenTradeBaseObject.CurrentOpenTradeQuantityObject.HasStopLoss;
        _stopLoss = new Money(_buyCurrencyConversionRate.Value.SourceCurrency, OpenTradeBaseObject.CurrentOpenTradeQuantityObject.StopLoss);

        _selectedSellTradeExpensesType = SellTradeExpensesType.Computed;
        _selectedSellCurrencyConversionRateType = SellCurrencyConversionRateType.Ticker;
        _selectedSellDateTimeType = SellDateTimeType.Ticker;
        _selectedSellPriceType = SellPriceType.Ticker;
        // The max keeps the assumed sell date from falling before the buy date, so DaysHeld starts
        // at zero or more.
        SellDateTime = MathHelpers.Max(BuyDateTime, DateTime.Now);
        _sellCurrencyConversionRate = new DeferredValue<ICurrencyConversionRate>(() => new CustomCurrencyConversionRate(BusinessModelState, BuyCurrencyConversionRate));  // Just say it's the exact currency conversion rate we bought at so the user can change it to something else if they wish.
        // An open trade's assumed sell price starts at the buy price until a ticker or alternative
        // price is set.
        _sellPrice = new Money(BuyPrice);
        // No real sell expenses exist yet, so this list is built without any expense records.
        _sellTradeExpenses = new DeferredValue<NonPendingTradeExpenseList>(() => new NonPendingTradeExpenseList(BusinessModelState, _buyCurrencyConversionRate.Value.SourceCurrency, _buyCurrencyConversionRate.Value.TargetCurrency));
      }

      // Alternative date and price start as copies of the sell values so switching to Alternate
      // begins from them.
      _alternativeSellDateTime = SellDateTime;
      _alternativeSellPrice = new Money(SellPrice);

      _computedSellTradeExpenses = new DeferredValue<ComputedSellTradeExpenseList>(LoadComputedSellTradeExpenses);

      _tickerPriceDateTime = SellDateTime;
      _tickerPrice = new Money(SellPrice);
      _tickerCurrencyConversionRate = new DeferredValue<CustomCurrencyConversionRate>(LoadTickerCurrencyConversionRate);
      // The factory adds the two expense totals in trade currency; LoadTotalExpenses is passed
      // alongside it and sets up the watch that clears this cached sum.
      _totalExpenses = new DeferredValue<Money>(() => BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency + SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, LoadTotalExpenses);
    }

    /// <summary>
    /// Each link raises a change notice for a Selected* value when its source changes, but only
    /// while that source is the selected one; for example, an edit to TickerPrice notifies
    /// SelectedSellPrice only when the price type is Ticker.
    /// </summary>
    private void InitializePropertyLinking()
    {
      GetPropertyChangedLinks().WatchShallow(this, t => t.AlternativeSellPrice,
        () => SelectedSellPriceType == SellPriceType.Alternate,
        () => SelectedSellPrice);

      GetPropertyChangedLinks().WatchShallow(this, t => t.TickerPrice,
        () => SelectedSellPriceType == SellPriceType.Ticker,
        () => SelectedSellPrice);

      GetPropertyChangedLinks().WatchShallow(this, t => t.AlternativeSellDateTime,
        () => SelectedSellDateTimeType == SellDateTimeType.Alternate,
        () => SelectedSellDateTime);

      GetPropertyChangedLinks().WatchShallow(this, t => t.TickerPriceDateTime,
        () => SelectedSellDateTimeType == SellDateTimeType.Ticker,
        () => SelectedSellDateTime);
    }

    /// <summary>
    /// Adds edges so that changing a selection type also notifies its Selected* value, and a new
    /// selected sell date in turn notifies DaysHeld.
    /// </summary>
    protected override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
    {
      base.InitializePropertyDependencyTree(propertyDependencyTree);

      this.AddPropertyDependency(propertyDependencyTree, () => SelectedSellCurrencyConversionRate, () => SelectedSellCurrencyConversionRateType);
      this.AddPropertyDependency(propertyDependencyTree, () => SelectedSellDateTime, () => SelectedSellDateTimeType);
      this.AddPropertyDependency(propertyDependencyTree, () => SelectedSellPrice, () => SelectedSellPriceType);
      this.AddPropertyDependency(propertyDependencyTree, () => SelectedSellTradeExpenses, () => SelectedSellTradeExpensesType);

      this.AddPropertyDependency(propertyDependencyTree, () => DaysHeld, () => SelectedSellDateTime);
    }

    /// <summary>
    /// Calls to this method are dropped when DEBUG is not defined; it asserts that each expense of
    /// the trade shares its date, currency and account and has both conversion rates available.
    /// </summary>
    [Conditional("DEBUG")]
    private void AssertRelativeCurrencyIntegrity(ITradeObject openTradeObject)
    {
      CurrencyObject tradeCurrencyObject = openTradeObject.CurrencyConversionRateObject.TargetCurrencyObject;
      CurrencyObject baseCurrencyObject = openTradeObject.CurrencyConversionRateObject.SourceCurrencyObject;

      foreach (var tradeExpenseObject in openTradeObject.TradeExpenseObjects)
      {
        tradeExpenseObject.IsTransactionDateTimeDifferent.AssertFalse();
        tradeExpenseObject.IsCurrencyDifferent.AssertFalse();
        tradeExpenseObject.IsAccountDifferent.AssertFalse();

        tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate.AssertFalse();

        CurrencyObject tradeExpenseObjectToTradeCurrencySourceCurrencyObject = tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject;
        CurrencyObject tradeExpenseObjectToTradeCurrencyTargetCurrencyObject = tradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject;

        tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable.AssertTrue();

        CurrencyObject tradeExpenseObjectToAccountCurrencySourceCurrencyObject = tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject;
        CurrencyObject tradeExpenseObjectToAccountCurrencyTargetCurrencyObject = tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject;

        tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable.AssertTrue();
      }
    }

    /// <summary>
    /// Sets the date both through the typed setter and as the named "Date" parameter, so the
    /// brokerage formula can read it by that name.
    /// </summary>
    private static void SetDateOnExpenseCalculator(ComputedSellTradeExpenseList brokerageCalculatedTradeExpenses, DateTime dateTime)
    {
      brokerageCalculatedTradeExpenses.SetTransactionDate(dateTime);
      brokerageCalculatedTradeExpenses.SetParameter("Date", dateTime);
    }

    /// <summary>
    /// Passes the rate object plus its rate and both currencies as named parameters for the
    /// formula.
    /// </summary>
    private static void SetCurrencyConversionRateOnExpenseCalculator(ComputedSellTradeExpenseList brokerageCalculatedTradeExpenses, ICurrencyConversionRate currencyConversionRate)
    {
      brokerageCalculatedTradeExpenses.SetConversionRate(currencyConversionRate);
      brokerageCalculatedTradeExpenses.SetParameter("ConversionRate", currencyConversionRate.ConversionRate);
      brokerageCalculatedTradeExpenses.SetParameter("SourceCurrency", currencyConversionRate.SourceCurrency);
      brokerageCalculatedTradeExpenses.SetParameter("TargetCurrency", currencyConversionRate.TargetCurrency);
    }

    private static void SetPriceOnExpenseCalculator(ComputedSellTradeExpenseList brokerageCalculatedTradeExpenses, decimal price)
    {
      brokerageCalculatedTradeExpenses.SetParameter("Price", price);
    }
    #endregion Constructors

    #region Properties (LoadRelatedObjects)

    /// <summary>
    /// These return null for an open trade, since only the closing constructor sets the close
    /// fields.
    /// </summary>
    public OpenTradeBaseObject OpenTradeBaseObject => _openTradeBaseObject;
    public CloseTradeBaseObject CloseTradeBaseObject => _closeTradeBaseObject;
    public CloseTradeQuantityObject CloseTradeQuantityObject => _closeTradeQuantityObject;

    /// <summary>
    /// True when the open record holds more than one quantity record, for example two records after
    /// one split.
    /// </summary>
    public bool HasBeenSplit => this.OpenTradeBaseObject.OpenTradeQuantityObjects.Count > 1;

    public Account DebitAccount => _debitAccount.Value;

    public Account CreditAccount => _creditAccount.Value;

    public TradeGroupSelector TradeGroups => _tradeGroups.Value;

    public TradingNotesList OpenTradeTradingNotes => _openTradingNotes.Value;

    public TradingNotesList CloseTradeTradingNotes => _closeTradingNotes.Value;

    public TickerBase Ticker => _ticker.Value;

    #endregion Properties (LoadRelatedObjects)

    public decimal Quantity { get => _quantity; private set => _quantity = value; }

    /// <summary>
    /// Loaded from a copy of the sell rate on first read.
    /// </summary>
    public CustomCurrencyConversionRate TickerCurrencyConversionRate
    {
      get => _tickerCurrencyConversionRate.Value;
    }

    public DateTime TickerPriceDateTime
    {
      get => _tickerPriceDateTime;
      // The calculator is only updated when the value actually changed, the ticker is the selected
      // date source and the calculator already exists; if it does not exist yet, it reads the
      // current selected date when it is created.
      set
      {
        if (this.SetProperty(ref _tickerPriceDateTime, value, () => BindableObject.NameOf(() => TickerPriceDateTime), new { TickerPriceDateTime }) && SelectedSellDateTimeType == SellDateTimeType.Ticker && _computedSellTradeExpenses.HasValue())
          SetDateOnExpenseCalculator(ComputedSellTradeExpenses, value);
      }
    }

    public decimal? TickerPrice
    {
      // The stored Money is converted to a nullable decimal for binding.
      get => (decimal?)_tickerPrice;
      set
      {
        // The price is stamped with the source currency of the selected rate, which forces that
        // rate to load.
        var priceMoney = new Money(this.SelectedSellCurrencyConversionRate.SourceCurrency, value);
        if (this.SetProperty(ref _tickerPrice, priceMoney, () => BindableObject.NameOf(() => TickerPrice), new { TickerPrice }))
        {
          if (SelectedSellPriceType == SellPriceType.Ticker && _computedSellTradeExpenses.HasValue())
            SetPriceOnExpenseCalculator(ComputedSellTradeExpenses, value ?? 0);
        }
      }
    }

    #region Properties (TradeExpenses)

    public ICurrencyConversionRate BuyCurrencyConversionRate => _buyCurrencyConversionRate.Value;

    public DateTime BuyDateTime => OpenTradeBaseObject.TransactionDateTime;

    public Money BuyPrice => _buyPrice;

    public Money CostBasisPrice => _costBasisPrice;

    public NonPendingTradeExpenseList BuyTradeExpenses => _buyTradeExpenses.Value;

    public ICurrencyConversionRate SellCurrencyConversionRate => _sellCurrencyConversionRate.Value;

    /// <summary>
    /// Only Initialize writes this, and for an open trade it holds the assumed sell date.
    /// </summary>
    public DateTime SellDateTime { get => _sellDateTime; private set => _sellDateTime = value; }

    public Money SellPrice => _sellPrice;

    public NonPendingTradeExpenseList SellTradeExpenses => _sellTradeExpenses.Value;

    public ComputedSellTradeExpenseList ComputedSellTradeExpenses => _computedSellTradeExpenses.Value;

    public CustomCurrencyConversionRate AlternativeSellCurrencyConversionRate => _alternativeSellCurrencyConversionRate.Value;

    /// <summary>
    /// Same pattern as TickerPriceDateTime, but only acts while Alternate is the selected date
    /// source.
    /// </summary>
    public DateTime AlternativeSellDateTime
    {
      get => _alternativeSellDateTime;
      set
      {
        if (this.SetProperty(ref _alternativeSellDateTime, value, () => BindableObject.NameOf(() => AlternativeSellDateTime), new { AlternativeSellDateTime }) && SelectedSellDateTimeType == SellDateTimeType.Alternate && _computedSellTradeExpenses.HasValue())
          SetDateOnExpenseCalculator(ComputedSellTradeExpenses, value);
      }
    }

    /// <summary>
    /// Same pattern as TickerPrice, but only pushes to the calculator while Alternate is the
    /// selected price source.
    /// </summary>
    public decimal? AlternativeSellPrice
    {
      get => (decimal?)_alternativeSellPrice;
      set
      {
        var priceMoney = new Money(this.SelectedSellCurrencyConversionRate.SourceCurrency, value);
        if (this.SetProperty(ref _alternativeSellPrice, priceMoney, () => BindableObject.NameOf(() => AlternativeSellPrice), new { AlternativeSellPrice }))
        {
          if (SelectedSellPriceType == SellPriceType.Alternate && _computedSellTradeExpenses.HasValue())
            SetPriceOnExpenseCalculator(ComputedSellTradeExpenses, value ?? 0);
        }
      }
    }
    /// <summary>
    /// Any other enum value throws, so a new SellCurrencyConversionRateType member needs a case
    /// here.
    /// </summary>
    public ICurrencyConversionRate SelectedSellCurrencyConversionRate => SelectedSellCurrencyConversionRateType switch
    {
      SellCurrencyConversionRateType.Real => SellCurrencyConversionRate,
      SellCurrencyConversionRateType.Ticker => TickerCurrencyConversionRate,
      SellCurrencyConversionRateType.Alternate => AlternativeSellCurrencyConversionRate,
      _ => throw new InvalidEnumException(SelectedSellCurrencyConversionRateType, nameof(SelectedSellCurrencyConversionRateType)),
    };

    public DateTime SelectedSellDateTime => SelectedSellDateTimeType switch
    {
      SellDateTimeType.Real => SellDateTime,
      SellDateTimeType.Ticker => TickerPriceDateTime,
      SellDateTimeType.Alternate => AlternativeSellDateTime,
      _ => throw new InvalidEnumException(SelectedSellDateTimeType, nameof(SelectedSellDateTimeType)),
    };

    /// <summary>
    /// The ticker and alternative cases read the Money fields directly because their public
    /// properties expose nullable decimals.
    /// </summary>
    public Money SelectedSellPrice => SelectedSellPriceType switch
    {
      SellPriceType.Real => SellPrice,
      SellPriceType.Ticker => _tickerPrice,
      SellPriceType.Alternate => _alternativeSellPrice,
      _ => throw new InvalidEnumException(SelectedSellPriceType, nameof(SelectedSellPriceType)),
    };

    /// <summary>
    /// There is no Ticker or Alternate case for expenses; only Real and Computed are handled.
    /// </summary>
    public AssociatedTradeExpensesBaseList SelectedSellTradeExpenses => SelectedSellTradeExpensesType switch
    {
      SellTradeExpensesType.Real => SellTradeExpenses,
      SellTradeExpensesType.Computed => ComputedSellTradeExpenses,
      _ => throw new InvalidEnumException(SelectedSellTradeExpensesType, nameof(SelectedSellTradeExpensesType)),
    };

    /// <summary>
    /// This setter does not touch the calculator; the dependency tree and the total-expenses watch
    /// carry the change on.
    /// </summary>
    public SellTradeExpensesType SelectedSellTradeExpensesType { get => _selectedSellTradeExpensesType; set => this.SetProperty(ref _selectedSellTradeExpensesType, value, () => BindableObject.NameOf(() => SelectedSellTradeExpensesType), new { SelectedSellTradeExpensesType }); }

    public SellDateTimeType SelectedSellDateTimeType
    {
      get => _selectedSellDateTimeType;
      set
      {
        // After a real change, the newly selected date is pushed into an already loaded
        // calculator.
        if (this.SetProperty(ref _selectedSellDateTimeType, value, () => BindableObject.NameOf(() => SelectedSellDateTimeType), new { SelectedSellDateTimeType }) && _computedSellTradeExpenses.HasValue())
          SetDateOnExpenseCalculator(ComputedSellTradeExpenses, SelectedSellDateTime);
      }
    }

    public SellPriceType SelectedSellPriceType
    {
      get => _selectedSellPriceType;
      set
      {
        // The cast turns the selected Money into the plain price the calculator takes.
        if (this.SetProperty(ref _selectedSellPriceType, value, () => BindableObject.NameOf(() => SelectedSellPriceType), new { SelectedSellPriceType }) && _computedSellTradeExpenses.HasValue())
          SetPriceOnExpenseCalculator(ComputedSellTradeExpenses, (decimal)SelectedSellPrice);
      }
    }

    public SellCurrencyConversionRateType SelectedSellCurrencyConversionRateType
    {
      get => _selectedSellCurrencyConversionRateType;
      set
      {
        // Sends the newly selected rate and its currencies to an already loaded calculator.
        if (this.SetProperty(ref _selectedSellCurrencyConversionRateType, value, () => BindableObject.NameOf(() => SelectedSellCurrencyConversionRateType), new { SelectedSellCurrencyConversionRateType }) && _computedSellTradeExpenses.HasValue())
          SetCurrencyConversionRateOnExpenseCalculator(ComputedSellTradeExpenses, SelectedSellCurrencyConversionRate);
      }
    }

    #endregion Properties (TradeExpenses)

    public InstrumentType InstrumentType => OpenTradeBaseObject.InstrumentType;
    public PositionType PositionType => this.OpenTradeBaseObject.PositionType;
    public bool Sold => _sold;
    public Money TotalExpenses => _totalExpenses.Value;

    /// <summary>
    /// Days counts whole days only, so a gap of 1 day 23 hours gives 1.
    /// </summary>
    public int DaysHeld => SelectedSellDateTime.Subtract(BuyDateTime).Days;

    public bool HasStopLoss => _hasStopLoss;
    public Money StopLoss => _stopLoss;
    public bool HasTarget => _hasTarget;
    public Money Target => _target;

    /// <summary>
    /// Two trades are equal only when they have the same runtime type and the same open record, and
    /// then either both are open or both are closed with the same close-quantity and close records;
    /// an open and a closed slice of one trade are never equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
      if (obj == null || GetType() != obj.GetType())
        return false;

      TradeBase other = (TradeBase)obj;

      if (OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID != other.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID)
        return false;

      if (Sold && other.Sold)
        return (CloseTradeQuantityObject.TypeSafeCloseTradeQuantityObjectID == other.CloseTradeQuantityObject.TypeSafeCloseTradeQuantityObjectID && CloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID == other.CloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID);

      if (!Sold && !other.Sold)
        return true;

      return false;
    }

    /// <summary>
    /// A closed slice mixes in its two close record oids, so slices of one open trade hash apart
    /// from it and from one another.
    /// </summary>
    public override int GetHashCode()
    {
      if (Sold)
        return HashCombiner.Combine(OpenTradeBaseObject.Oid.GetHashCode(), CloseTradeQuantityObject.Oid.GetHashCode(), CloseTradeBaseObject.Oid.GetHashCode());
      else
        return OpenTradeBaseObject.Oid.GetHashCode();
    }

    /// <summary>
    /// Only related objects that are already loaded are attached to the new dispatcher, so moving
    /// threads does not force any lazy load.
    /// </summary>
    protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, System.Runtime.CompilerServices.ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
    {
      base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

      if (this._debitAccount.HasValue()) this.DebitAccount.Attach(newThreadDispatcher, objectsVisited);
      if (this._creditAccount.HasValue()) this.CreditAccount.Attach(newThreadDispatcher, objectsVisited);
      if (this._tradeGroups.HasValue()) this.TradeGroups.Attach(newThreadDispatcher, objectsVisited);
      if (this._ticker.HasValue()) this.Ticker.Attach(newThreadDispatcher, objectsVisited);
    }

    private TradeGroupSelector LoadTradeGroups()
    {
      return new TradeGroupSelector(BusinessModelState, this.OpenTradeBaseObject.TradeGroupObjects);
    }

    private TradingNotesList LoadCloseTradingNotes()
    {
      return new TradingNotesList(BusinessModelState, CloseTradeBaseObject);
    }

    private TradingNotesList LoadOpenTradingNotes()
    {
      return new TradingNotesList(BusinessModelState, OpenTradeBaseObject);
    }

    /// <summary>
    /// A closed trade takes its ticker from the close record rather than the open one.
    /// </summary>
    private TickerBase LoadTickerForHistoricalTrade()
    {
      return BusinessModelState.BusinessModelCache.GetOrCreateTicker(BusinessModelState, CloseTradeBaseObject.TickerBaseObject);
    }

    private Account LoadCreditAccount()
    {
      return BusinessModelState.BusinessModelCache.GetOrCreateAccount(BusinessModelState, CloseTradeBaseObject.AccountObject);
    }

    private TickerBase LoadTicker()
    {
      return BusinessModelState.BusinessModelCache.GetOrCreateTicker(BusinessModelState, OpenTradeBaseObject.TickerBaseObject);
    }

    /// <summary>
    /// An open trade has no close record, so its close notes come from an empty sequence.
    /// </summary>
    private TradingNotesList LoadEmptyCloseTradingNotes()
    {
      return new TradingNotesList(BusinessModelState, Enumerable.Empty<TradingNoteObject>());
    }

    /// <summary>
    /// For an open trade the sell rate is itself a copy of the buy rate, so this starts as a copy
    /// of that copy.
    /// </summary>
    private CustomCurrencyConversionRate LoadTickerCurrencyConversionRate()
    {
      return new CustomCurrencyConversionRate(BusinessModelState, this._sellCurrencyConversionRate.Value);
    }

    /// <summary>
    /// The new calculator is seeded with whatever date, price and rate are selected at that moment;
    /// later changes reach it through the property setters above.
    /// </summary>
    private ComputedSellTradeExpenseList LoadComputedSellTradeExpenses()
    {
      ComputedSellTradeExpenseList brokerageCalculatedTradeExpenses = new ComputedSellTradeExpenseList(BusinessModelState, this, OpenTradeBaseObject.BrokerageFormulaObject);

      SetDateOnExpenseCalculator(brokerageCalculatedTradeExpenses, SelectedSellDateTime);
      SetPriceOnExpenseCalculator(brokerageCalculatedTradeExpenses, (decimal)SelectedSellPrice);
      // With the Ticker rate selected this also loads TickerCurrencyConversionRate.
      SetCurrencyConversionRateOnExpenseCalculator(brokerageCalculatedTradeExpenses, SelectedSellCurrencyConversionRate);

      return brokerageCalculatedTradeExpenses;
    }

    /// <summary>
    /// When the selected expense list's total changes, the cached sum is reset and TotalExpenses is
    /// notified; switching the expense type changes SelectedSellTradeExpenses and so also triggers
    /// it.
    /// </summary>
    private void LoadTotalExpenses()
    {
      GetPropertyChangedLinks().WatchShallow(this, t => t.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, () => _totalExpenses.Reset(), () => TotalExpenses);
    }
  }
}
