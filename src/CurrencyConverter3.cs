/*
 * Converts a source-currency amount into Money in the target currency of one
 * CurrencyConversionMapObject by running that map's conversion formula. The constructor calls
 * InitializeCaches, which sets up deferred lookups of the currency-pair ticker and both currencies
 * through the business model cache and prepares a FormulaRunner. Convert then feeds the amount and
 * a day offset to that runner. Equality follows the map object's ID, and a thread transition
 * reattaches the ticker only once it has been created.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class CurrencyConverter3 : BusinessModelItem
{
    private FormulaRunner mFormulaCalc;
    private readonly CurrencyConversionMapObject mCurrencyConversionMapObject;
    private DeferredValue<CurrencyPairTicker> mTicker;
    private DeferredValue<Currency> mSourceCurrency;
    private DeferredValue<Currency> mTargetCurrency;

    public CurrencyConverter3(IBusinessModelState businessModelState, CurrencyConversionMapObject currencyConversionMapObject) : base(businessModelState)
    {
        mCurrencyConversionMapObject = currencyConversionMapObject;
        // InitializeCaches is public and assigns fresh deferred values and a fresh runner, so
        // calling it again drops anything resolved before.
        InitializeCaches();
    }

    public void InitializeCaches()
    {
        // The lambda reads CurrencyConversionMapObject only when the ticker is first needed, not
        // here.
        mTicker = new DeferredValue<CurrencyPairTicker>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrencyPairTicker(BusinessModelState, CurrencyConversionMapObject.CurrencyPairTickerObject));
        mSourceCurrency = new DeferredValue<Currency>(GetSourceCurrency);
        mTargetCurrency = new DeferredValue<Currency>(GetTargetCurrency);

        mFormulaCalc = new FormulaRunner(BusinessModelState, CurrencyConversionMapObject.CurrencyConversionFormulaObject);
        // Done once per InitializeCaches, so every Convert call reuses the runner prepared here.
        mFormulaCalc.ApplyCurrencyConversionFormula(CurrencyConversionMapObject);
    }

    public Money Convert(decimal sourceMarketValue, decimal quoteDayOffset)
    {
        // The two inputs reach Evaluate under these key names; the capacity of 2 matches the two
        // entries.
        Dictionary<string, object> context = new Dictionary<string, object>(2)
        {
            { "sourceMarketPrice", sourceMarketValue },
            { "quoteDayOffset", quoteDayOffset }
        };

        return ConvertFromSourceToTargetCurrency(mFormulaCalc, context);
    }

    private Money ConvertFromSourceToTargetCurrency(FormulaRunner formulaCalc, Dictionary<string, object> context)
    {
        EvaluationResult<FormulaValue> calculationResult = formulaCalc.Evaluate(context);

        // Only a successful evaluation with a numeric value yields an amount; a failed or
        // non-numeric result falls through to a Money that carries the target currency but no
        // amount.
        if (calculationResult.GetKind() == ResultState.Success && calculationResult.Value.IsNumeric())
        {
            decimal? marketValue;
            if (calculationResult.Value.IsDouble())
            {
                // Double results pass through TryToNullableDecimal, and its decimal? result is
                // handed to Money as it comes back, null included.
                marketValue = NullableDecimalConverter.TryToNullableDecimal(calculationResult.Value.AsDouble());
            }
            else
            {
                marketValue = calculationResult.Value.AsDecimal();
            }

            return new Money(TargetCurrency, marketValue);
        }

        return new Money(TargetCurrency);
    }

    public CurrencyConversionMapObject CurrencyConversionMapObject => mCurrencyConversionMapObject;

    public CurrencyPairTicker CurrencyPairTicker => mTicker.Value;

    public Currency SourceCurrency => mSourceCurrency.Value;

    public Currency TargetCurrency => mTargetCurrency.Value;

    public override bool Equals(object obj)
    {
        // Requires the exact same runtime type, then compares the typed IDs of the two map
        // objects.
        if (obj != null && GetType() == obj.GetType())
        {
            CurrencyConverter3 other = (CurrencyConverter3)obj;
            return CurrencyConversionMapObject.TypeSafeCurrencyConversionMapObjectID == other.CurrencyConversionMapObject.TypeSafeCurrencyConversionMapObjectID;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return CurrencyConversionMapObject.Oid.GetHashCode();
    }

    protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
    {
        base.OnTransitionFromThread(dispatcher, state);

        // The HasValue check keeps this from creating the ticker just to attach it; an unresolved
        // ticker is left alone.
        if (mTicker.HasValue())
        {
            CurrencyPairTicker.Attach(dispatcher, state);
        }
    }

    private Currency GetSourceCurrency()
    {
        return BusinessModelState.BusinessModelCache.GetOrCreateCurrency(CurrencyConversionMapObject.SourceCurrencyObject);
    }

    private Currency GetTargetCurrency()
    {
        return BusinessModelState.BusinessModelCache.GetOrCreateCurrency(CurrencyConversionMapObject.TargetCurrencyObject);
    }
}
