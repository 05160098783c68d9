/*
 * Aggregates a filtered collection of income models into totals in one base currency: net income,
 * reinvested buy amounts, the profit or loss on them, payouts, and an average percent return. Each
 * total is held in a DeferredValue built from two delegates. The first is a calculation method
 * that sums over BusinessModels. The second prefetches the database objects that calculation
 * reads, then watches the matching per-item property and calls Reset on that same DeferredValue
 * when the property changes. Derived classes pass the initial models to the constructor, and
 * FilterByPaymentDate narrows the set by payment day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// T must derive from IncomeBaseModel, which supplies the NetIncomeAmount, Trades, Payouts,
/// IncomePaymentDate and AveragePercentReturnOnInvestment members every calculation here reads.
/// </summary>
public abstract class InvestmentSummaryBase<T> : BusinessModelCollection<T> where T : IncomeBaseModel
{
    /// <summary>
    /// Target currency for every Money total, resolved once through the business model cache in the
    /// constructor.
    /// </summary>
    private readonly Currency baseCurrency;

    private readonly DeferredValue<Money> totalNetIncomeAmount;
    private readonly DeferredValue<Money> totalReinvested;
    private readonly DeferredValue<Money> totalReinvestedProfitLoss;
    private readonly DeferredValue<Money> totalPayedOut;
    private readonly DeferredValue<decimal?> averagePercentReturnOnInvestment;

    protected InvestmentSummaryBase(
        IBusinessModelState businessModelState,
        CurrencyObject baseCurrencyObject,
        IEnumerable<T> initialBusinessModels
        ) :
        base(businessModelState)
    {
        this.baseCurrency = businessModelState.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);
        // The initial models are added before any DeferredValue exists, so no watch has been
        // registered by the time this fill runs.
        this.AddRange(initialBusinessModels);

        // Net income needs no prefetch, so its setup delegate only registers the watch. The last
        // argument refers to the summary property that exposes this value.
        this.totalNetIncomeAmount = new DeferredValue<Money>(
            () => CalculateTotalNetIncomeAmount(),
            () =>
                GetPropertyChangedLinks().WatchShallow(
                    this,
                    m => m.BusinessModels.Each().NetIncomeAmount,
                    () => this.totalNetIncomeAmount.Reset(),
                    () => TotalNetIncomeAmount
                    )
            );
        // Buy totals read each item's open share trades. Those are loaded in one prefetch across
        // all income objects before the watch on Trades.TotalBuyNetAmount is set.
        this.totalReinvested = new DeferredValue<Money>(
            () => CalculateTotalReinvested(),
            () =>
            {
                //Make sure that all open securities from this list are properly loaded.
                UnitOfWorkExtensions.PreFetchWithPaths(
                    this.BusinessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                    BusinessModels.Select(p => p.IncomeBaseObject),
                    p => p.OpenShareTradeObjects
                    );

                GetPropertyChangedLinks().WatchShallow(
                    this,
                    m => m.BusinessModels.Each().Trades.TotalBuyNetAmount,
                    () => this.totalReinvested.Reset(),
                    () => TotalReinvested
                    );
            });
        // Uses the same prefetch path as the reinvested total because profit or loss is read from
        // the same Trades collections.
        this.totalReinvestedProfitLoss = new DeferredValue<Money>(
            () => CalculateTotalProfitLoss(),
            () =>
            {
                //Make sure that all open securities from this list are properly loaded.
                UnitOfWorkExtensions.PreFetchWithPaths(
                    this.BusinessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                    BusinessModels.Select(p => p.IncomeBaseObject),
                    p => p.OpenShareTradeObjects
                    );

                GetPropertyChangedLinks().WatchShallow(
                    this,
                    m => m.BusinessModels.Each().Trades.TotalProfitLoss,
                    () => this.totalReinvestedProfitLoss.Reset(),
                    () => TotalReinvestedProfitLoss
                    );
            });
        this.totalPayedOut = new DeferredValue<Money>(
            () => CalculateTotalPayedOut(),
            () =>
            {
                // Payout totals read PayoutObjects, so that path is loaded in bulk for all items
                // before Payouts.TotalAmount is watched.
                UnitOfWorkExtensions.PreFetchWithPaths(
                    this.BusinessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                    BusinessModels.Select(p => p.IncomeBaseObject),
                    p => p.PayoutObjects
                    );

                GetPropertyChangedLinks().WatchShallow(
                    this,
                    m => m.BusinessModels.Each().Payouts.TotalAmount,
                    () => this.totalPayedOut.Reset(),
                    () => TotalPayedOut
                    );
            });
        // The average reads assigned income quantities and each one's open trade, so both levels
        // are prefetched before watching.
        this.averagePercentReturnOnInvestment = new DeferredValue<decimal?>(
            () => CalculateAveragePercentReturnOnInvestment(),
            () =>
            {
                //Make sure that all assigned income quantities from this list are properly loaded.
                UnitOfWorkExtensions.PreFetchWithPaths(
                    this.BusinessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                    BusinessModels.Select(p => p.IncomeBaseObject),
                    p => p.AssignedIncomeQuantityObjects,
                    p => p.AssignedIncomeQuantityObjects.Each().OpenTradeBaseObject
                    );

                GetPropertyChangedLinks().WatchShallow(
                    this,
                    m => m.BusinessModels.Each().AveragePercentReturnOnInvestment,
                    () => this.averagePercentReturnOnInvestment.Reset(),
                    () => AveragePercentReturnOnInvestment
                    );
            });
    }

    /// <summary>
    /// Keeps only items whose IncomePaymentDate lies between the two bounds, both inclusive.
    /// </summary>
    public void FilterByPaymentDate(DateTime fromUtc, DateTime toUtc)
    {
        // Time of day is dropped from both bounds. A to-value at 18:00 becomes midnight of that
        // same day, and a from-value at 09:00 widens back to that day's midnight.
        var from = fromUtc.Date;
        var to = toUtc.Date;

        AddFilter(p => p.IncomePaymentDate >= from && p.IncomePaymentDate <= to);
    }

    public Currency BaseCurrency
    {
        get
        {
            return this.baseCurrency;
        }
    }

    public Money TotalNetIncomeAmount
    {
        get { return this.totalNetIncomeAmount.Value; }
    }

    public Money TotalReinvested
    {
        get { return this.totalReinvested.Value; }
    }

    public Money TotalReinvestedProfitLoss
    {
        get { return this.totalReinvestedProfitLoss.Value; }
    }

    public Money TotalPayedOut
    {
        get { return this.totalPayedOut.Value; }
    }

    public decimal? AveragePercentReturnOnInvestment
    {
        get { return this.averagePercentReturnOnInvestment.Value; }
    }

    private Money CalculateTotalNetIncomeAmount()
    {
        // The accumulator is nullable. Under C# lifted arithmetic, once any converted amount is
        // null the sum turns null and stays null, and the returned Money carries that null. Each
        // amount is converted at its own IncomePaymentDate, so two equal foreign amounts paid on
        // different days can add up differently.
        decimal? totalNetIncomeAmount = decimal.Zero;
        foreach (var businessModel in this.BusinessModels)
        {
            totalNetIncomeAmount +=
                this.BusinessModelState.CurrencyConverter.Convert(
                    businessModel.NetIncomeAmount,
                    this.BaseCurrency,
                    businessModel.IncomePaymentDate);
        }
        return new Money(
            this.BaseCurrency,
            totalNetIncomeAmount
            );
    }

    /// <summary>
    /// Buy trades are converted at the income's payment date rather than any trade date, matching
    /// the other totals.
    /// </summary>
    private Money CalculateTotalReinvested()
    {
        //Add all buy trades
        decimal? totalTradeAmount = decimal.Zero;
        foreach (var businessModel in BusinessModels)
        {
            totalTradeAmount +=
                this.BusinessModelState.CurrencyConverter.Convert(
                    businessModel.Trades.TotalBuyNetAmount,
                    this.BaseCurrency,
                    businessModel.IncomePaymentDate);
        }
        return new Money(
            this.BaseCurrency,
            totalTradeAmount
            );
    }

    /// <summary>
    /// Sums Trades.TotalProfitLoss per item in the base currency. A null propagates exactly as in
    /// CalculateTotalNetIncomeAmount.
    /// </summary>
    private Money CalculateTotalProfitLoss()
    {
        decimal? totalProfitLoss = decimal.Zero;
        foreach (var businessModel in this.BusinessModels)
        {
            totalProfitLoss +=
                this.BusinessModelState.CurrencyConverter.Convert(
                    businessModel.Trades.TotalProfitLoss,
                    this.BaseCurrency,
                    businessModel.IncomePaymentDate);
        }
        return new Money(
            this.BaseCurrency,
            totalProfitLoss
            );
    }

    /// <summary>
    /// Same pattern over Payouts.TotalAmount, with each item again converted at its payment date.
    /// </summary>
    private Money CalculateTotalPayedOut()
    {
        decimal? totalPayedOut = decimal.Zero;
        foreach (var businessModel in this.BusinessModels)
        {
            totalPayedOut +=
                this.BusinessModelState.CurrencyConverter.Convert(
                    businessModel.Payouts.TotalAmount,
                    this.BaseCurrency,
                    businessModel.IncomePaymentDate);
        }
        return new Money(
            this.BaseCurrency,
            totalPayedOut
            );
    }

    /// <summary>
    /// Unweighted mean of the per-item percentages, with no currency conversion. Items at 4 and 6
    /// percent give (4 + 6) / 2 = 5, whatever their amounts. A single null item makes the sum null.
    /// An empty collection passes 0 over 0, which is left to SafeDivideNullable.
    /// </summary>
    private decimal? CalculateAveragePercentReturnOnInvestment()
    {
        decimal? totalPercentReturn = decimal.Zero;
        foreach (var businessModel in BusinessModels)
        {
            totalPercentReturn += businessModel.AveragePercentReturnOnInvestment;
        }
        return DecimalMath.SafeDivideNullable(totalPercentReturn, (decimal)BusinessModels.Count);
    }
}
