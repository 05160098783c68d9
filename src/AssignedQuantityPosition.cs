using PortfolioManager.BusinessModel;
using System;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using System.Linq;

/// <summary>
/// A portfolio may own one or many lots of a particular income
/// </summary>
public sealed class AssignedQuantityPosition : BusinessModelCollection<AssignedIncomeModel>
{
    private readonly Currency _currency;
    private DeferredValue<decimal> _totalQuantityAssigned;
    public DeferredValue<Money> weightedCostCache;

    public AssignedQuantityPosition(IBusinessModelState businessModelState, IEnumerable<AssignedIncomeQuantityObject> assignedIncomeQuantityObjects, CurrencyObject baseCurrencyObject)
        : base(businessModelState)
    {
        _currency = businessModelState.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);
        AddRange(assignedIncomeQuantityObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateAssignedIncomeQuantity(businessModelState, a)));
        InitializeCaches();
    }

    public void InitializeCaches()
    {
        // Both caches are null until this runs, so reading either property earlier fails.
        _totalQuantityAssigned = new DeferredValue<decimal>(() => CalculateTotalQuantityAssigned());
        weightedCostCache = new DeferredValue<Money>(() => CalculateWeightedAverageCostBasisPrice());
    }

    /// <summary>
    /// Base currency
    /// </summary>
    public Currency BaseCurrency
    {
        get { return _currency; }
    }

    /// <summary>
    /// Calculate total quantity
    /// </summary>
    public decimal TotalQuantityAssigned
    {
        get { return _totalQuantityAssigned.Value; }
    }

    /// <summary>
    /// WACBP ==> SUM of: [ (quantity share across total quantity) * (average of the trades' cost basis prices in base currency) ]
    /// This is the total WACBP for the income
    /// </summary>
    public Money WeightedAverageCostBasisPrice
    {
        get { return weightedCostCache.Value; }
    }

    private decimal CalculateTotalQuantityAssigned()
    {
        return BusinessModels.Sum(x => x.Quantity);
    }

    private Money CalculateWeightedAverageCostBasisPrice()
    {
        var weightedSum = BusinessModels.Select(assignedIncome =>
        {
            // Nullable so that a null from the safe divides below falls back to zero for the lot.
            decimal? weightedAverageCostBasisPriceForAssigned = 0;

            foreach (var trade in assignedIncome.Trades.BusinessModels)
            {
                var closureCostBasisPrice = BusinessModelState.CurrencyConverter.Convert(trade.CostBasisPrice, BaseCurrency, trade.BuyDateTime);
                // A trade whose converted cost price is NaN counts as zero but still counts toward
                // tradeCount below, so it pulls the lot's average down rather than being skipped.
                var closurePrice = closureCostBasisPrice.IsNaN ? 0 : (decimal)closureCostBasisPrice;
                weightedAverageCostBasisPriceForAssigned += closurePrice;
            }

            var tradeCount = assignedIncome.Trades.BusinessModels.Count;
            // Each lot's quantity share of the total times the plain mean of its trades' converted
            // prices.
            var weightedAarpForAssigned = DecimalMath.SafeDivideNullable(assignedIncome.Quantity, TotalQuantityAssigned) * DecimalMath.SafeDivideNullable(weightedAverageCostBasisPriceForAssigned, tradeCount);
            return weightedAarpForAssigned ?? 0;
        }).Sum();

        // The weighted sum is already the average, so with two lots of 30 and 70
        // units averaging 10 and 20 the result is 0.3*10 + 0.7*20 = 17.
        var weightedAverageCostBasisPrice = new Money(BaseCurrency, (decimal?)weightedSum);
        return weightedAverageCostBasisPrice;
    }
}
