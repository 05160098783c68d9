/*
 * Turns opening and closing trade records into TradeBase objects for a portfolio view, filtered by
 * an ITradeFilter. CollectTrades first prefetches related records. It then walks each opening that
 * is neither pending nor income pending. The opening overload of Get sums the quantity closed out
 * of range by asking the closing overload about each closing. The closing overload in turn walks
 * back to the openings it drew from and emits one trade per closed piece. A dictionary of visited
 * closings and a set of visited openings are shared through the whole walk; they keep each record
 * from being counted twice and end the mutual recursion. Built trades are stored in the business
 * model cache by record key, so a later call with the same state reuses them. Share and share
 * margin trades also carry a tax-deferred factor drawn from trust distributions when the user
 * setting asks for it.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Views;
using static System.FormattableString;

/// <summary>
/// Holds only static methods. All walk state is created in CollectTrades and passed down as
/// arguments.
/// </summary>
public sealed class TradeCollector
{
    /// <summary>
    /// Gives CollectTrades a fresh list and returns it, with trades in the order the walk builds or
    /// reuses them.
    /// </summary>
    public static List<TradeBase> BuildTrades(IBusinessModelState businessModelState, ITradeFilter args, IEnumerable<OpenTradeBaseObject> openTradeBaseObjects)
    {
        var tradeBases = new List<TradeBase>();

        CollectTrades(businessModelState, args, openTradeBaseObjects, tradeBases);

        return tradeBases;
    }

    /// <summary>
    /// Appends into a caller-supplied collection. Each call starts with empty visited sets, so a
    /// record reached in two separate calls is added in both. The prefetch runs first, on the same
    /// openings the walk then visits.
    /// </summary>
    public static void CollectTrades(IBusinessModelState businessModelState, ITradeFilter args, IEnumerable<OpenTradeBaseObject> openTradeBaseObjects, ICollection<TradeBase> tradeBases)
    {
        InsertPrefetch(businessModelState, args, openTradeBaseObjects);

        // The evaluator supplies the filter mode and the range, ticker and exclusion checks that
        // both Get overloads use.
        var tradeFilterEvaluator = new TradeFilterEvaluator(businessModelState.Session.GetSessionProvider().GetUnitOfWork(), args);

        // We keep a list of already used items so we don't double count our holdings
        var alreadyUsedClosingTradeBases = new Dictionary<ModelKey<CloseTradeBaseObject>, bool>();

        // Openings already seen. It is shared with the closing dictionary above, whose value
        // records whether that closing was treated as out of range, through the whole recursive
        // walk.
        var alreadyUsedOpingTradeBasesIDs = new HashSet<ModelKey<OpenTradeBaseObject>>();

        // Pending and income pending openings are skipped here, the same test applied when a
        // closing walks back to its openings.
        foreach (var openTradeBaseObject in openTradeBaseObjects.Where(a => !a.IsPending && !a.IsIncomePending))
        {
            Get(businessModelState, tradeFilterEvaluator, openTradeBaseObject, alreadyUsedOpingTradeBasesIDs, alreadyUsedClosingTradeBases, tradeBases);
        }
    }

    /// <summary>
    /// Loads in bulk the records the walk touches: expenses, assigned income, and the chain from
    /// opening quantities to closing trades with their expenses and quantities. Extra paths are
    /// loaded only for the filter kinds that need them.
    /// </summary>
    private static void InsertPrefetch(IBusinessModelState businessModelState, ITradeFilter args, IEnumerable<OpenTradeBaseObject> openTradeBaseObjects)
    {
        UnitOfWorkExtensions.PreFetchWithPaths<OpenTradeBaseObject>
        (
            businessModelState.Session.GetSessionProvider().GetUnitOfWork(),
            openTradeBaseObjects,
            new Expression<Func<OpenTradeBaseObject, object>>[]
            {
                o => o.TradeExpenseObjects,
                o => o.AssignedIncomeQuantityObjects,
                o => o.OpenTradeQuantityObjects,
                o => o.OpenTradeQuantityObjects.Each().CloseTradeQuantityObjects,
                o => o.OpenTradeQuantityObjects.Each().CloseTradeQuantityObjects.Each().CloseTradeBaseObject,
                o => o.OpenTradeQuantityObjects.Each().CloseTradeQuantityObjects.Each().CloseTradeBaseObject.TradeExpenseObjects,
                o => o.OpenTradeQuantityObjects.Each().CloseTradeQuantityObjects.Each().CloseTradeBaseObject.CloseTradeQuantityObjects
            }
        );

        foreach (var type in args.AllFilters())
        {
            // Kinds other than the three cases load nothing extra. A kind listed more than once
            // repeats the same prefetch.
            switch (type.GetKind())
            {
                case SourceDescriptor.SourceKind.TradeGroup:
                    UnitOfWorkExtensions.PreFetchWithPaths<OpenTradeBaseObject>
                    (
                        businessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                        openTradeBaseObjects,
                        new Expression<Func<OpenTradeBaseObject, object>>[]
                        {
                            o => o.TradeGroupObjects
                        }
                    );
                    break;
                case SourceDescriptor.SourceKind.TradeGroupUnion:
                    UnitOfWorkExtensions.PreFetchWithPaths<OpenTradeBaseObject>
                    (
                        businessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                        openTradeBaseObjects,
                        new Expression<Func<OpenTradeBaseObject, object>>[]
                        {
                            o => o.TradeGroupObjects,
                            o => o.TradeGroupObjects.Each().TradeGroupUnionObjects
                        }
                    );
                    break;
                case SourceDescriptor.SourceKind.WatchList:
                    UnitOfWorkExtensions.PreFetchWithPaths<OpenTradeBaseObject>
                    (
                        businessModelState.Session.GetSessionProvider().GetUnitOfWork(),
                        openTradeBaseObjects,
                        new Expression<Func<OpenTradeBaseObject, object>>[]
                        {
                            o => o.TickerBaseObject.MarketObject
                        }
                    );
                    break;
            }
        }
    }

    /// <summary>
    /// Decides whether a closing trade falls out of range, and walks back to its openings at most
    /// once. The first visit's outcome is stored, and later visits return that stored value. On a
    /// first visit that is in range, wasProcessed is still false from TryGetValue, so the
    /// method returns false.
    /// </summary>
    private static bool Get(IBusinessModelState businessModelState, TradeFilterEvaluator tradeFilterEvaluator, CloseTradeBaseObject closeTradeBaseObject, HashSet<ModelKey<OpenTradeBaseObject>> alreadyUsedOpingTradeBasesIDs, Dictionary<ModelKey<CloseTradeBaseObject>, bool> alreadyUsedClosingTradeBases, ICollection<TradeBase> tradeBases)
    {
        // TryGetValue leaves this false when the closing is new, so only a stored entry can make
        // the final return true.
        bool wasProcessed;

        if (!alreadyUsedClosingTradeBases.TryGetValue(closeTradeBaseObject.TypeSafeCloseTradeBaseObjectID, out wasProcessed))
        {
            // In InitialOpen mode every closing counts as out of range. Its quantity then adds to
            // the opening's trade, and no closed piece is built for it.
            if (tradeFilterEvaluator.GetFilterMode() == TradeFilterModeType.InitialOpen || tradeFilterEvaluator.IsCloseTradeOutOfRange(closeTradeBaseObject))
            {
                // Stored as true so that later visits return true without running the checks
                // again.
                alreadyUsedClosingTradeBases.Add(closeTradeBaseObject.TypeSafeCloseTradeBaseObjectID, true);

                return true;
            }

            // Stored before the loop below. When the recursive call into an opening reaches this
            // closing again, it reads false from the dictionary instead of recursing without end.
            alreadyUsedClosingTradeBases.Add(closeTradeBaseObject.TypeSafeCloseTradeBaseObjectID, false);

            // In CurrentlyOpen mode, or when the ticker differs, an in-range close is not
            // expanded into its openings or closed pieces.
            if (tradeFilterEvaluator.GetFilterMode() == TradeFilterModeType.CurrentlyOpen || tradeFilterEvaluator.IsTickerDifferent(closeTradeBaseObject))
            {
                return false;
            }

            // Only openings that are not pending, not income pending and not excluded by
            // IsOpenTradeExcluded are followed. This is the same test the opening overload applies.
            foreach (var closeTradeQuantityObject in closeTradeBaseObject.CloseTradeQuantityObjects.Where(a => !a.OpenTradeQuantityObject.OpenTradeBaseObject.IsPending && !a.OpenTradeQuantityObject.OpenTradeBaseObject.IsIncomePending && !tradeFilterEvaluator.IsOpenTradeExcluded(a.OpenTradeQuantityObject.OpenTradeBaseObject)))
            {
                // The opening is handled first, so its trade, if any, is added before this closed
                // piece. An opening already in the visited set is skipped inside the call.
                Get(businessModelState, tradeFilterEvaluator, closeTradeQuantityObject.OpenTradeQuantityObject.OpenTradeBaseObject, alreadyUsedOpingTradeBasesIDs, alreadyUsedClosingTradeBases, tradeBases);

                // One trade for each followed closed quantity piece, built or taken from the
                // cache.
                GetFromCloseTradeQuantityObject(businessModelState, closeTradeBaseObject, closeTradeQuantityObject, tradeBases);
            }
        }

        // On a revisit, this returns the outcome stored on the first visit.
        return wasProcessed;
    }

    /// <summary>
    /// Builds the trade for one opening at most once per walk. The key is added to the set before
    /// the exclusion test, so an excluded opening is also marked as seen and is not tested again in
    /// this walk.
    /// </summary>
    private static void Get(IBusinessModelState businessModelState, TradeFilterEvaluator tradeFilterEvaluator, OpenTradeBaseObject openTradeBaseObject, HashSet<ModelKey<OpenTradeBaseObject>> alreadyUsedOpingTradeObjectsIDs, Dictionary<ModelKey<CloseTradeBaseObject>, bool> alreadyUsedClosingTradeBases, ICollection<TradeBase> tradeBases)
    {
        if (alreadyUsedOpingTradeObjectsIDs.Add(openTradeBaseObject.TypeSafeOpenTradeBaseObjectID) && !tradeFilterEvaluator.IsOpenTradeExcluded(openTradeBaseObject))
        {
            // The sum covers only the closed quantities whose closing trade is out of range, so Get
            // returns true for them. Calling Get here also records each closing trade as a side
            // effect. For example, closes of 20 (out of range) and 30 (in range) give a quantity
            // of 20.
            var quantity = openTradeBaseObject.OpenTradeQuantityObjects.SelectMany(a => a.CloseTradeQuantityObjects).Where(a => !a.CloseTradeBaseObject.IsPending).Where(a => Get(businessModelState, tradeFilterEvaluator, a.CloseTradeBaseObject, alreadyUsedOpingTradeObjectsIDs, alreadyUsedClosingTradeBases, tradeBases)).Sum(a => a.Quantity);

            // In InitialOpen mode every closing counts above, so the trade carries the whole
            // initial quantity.
            GetFromOpenTradeBaseObject(businessModelState, openTradeBaseObject, quantity, tradeBases);
        }
    }

    /// <summary>
    /// Get tax deferred as a fraction of cost basis (not per share but of cost basis as a whole)
    /// </summary>
    private static decimal GetTaxDeferredAsFractionOfCostBase(OpenTradeBaseObject openTradeBaseObject)
    {
        // Each settled trust distribution assigned to the opening adds its tax-deferred income,
        // prorated by the units assigned. For example, 50 of a distribution's 200 units with 80
        // deferred adds 20. Other income kinds add nothing.
        var assignedIncomeQuantityObjects = openTradeBaseObject.AssignedIncomeQuantityObjects;
        var distributionPortfolioObjects = assignedIncomeQuantityObjects.Where(a => a.IncomeBaseObject.IsPending == false).Where(a => a.IncomeBaseObject is TrustDistributionObject);
        var items = distributionPortfolioObjects.Select(p => new { p.Quantity, TrustDistributionObject = (TrustDistributionObject)p.IncomeBaseObject });
        // A distribution with a quantity of zero makes this decimal division throw
        // DivideByZeroException.
        var deferredAmounts = items.Select(p => (p.Quantity / p.TrustDistributionObject.Quantity) * p.TrustDistributionObject.TaxDeferredIncome);
        decimal sum = deferredAmounts.Sum();
        var openTradeQuantityAdjustedObject = openTradeBaseObject.CurrentOpenTradeQuantityObject;
        // This value is the sold share of the parcel: previous plus current sales, with pending
        // excluded, over the current quantity plus previous sales. One minus it is the share still
        // held. For example, 0 sold previously, 25 sold now and a quantity of 100 give 0.25, so a
        // sum of 100 returns 75. A zero denominator throws DivideByZeroException.
        decimal fractionRemainingOfParcel = (openTradeQuantityAdjustedObject.QuantitySoldPreviouslyWithPendingExcluded + openTradeQuantityAdjustedObject.QuantitySoldWithPendingExcluded) / (openTradeQuantityAdjustedObject.Quantity + openTradeQuantityAdjustedObject.QuantitySoldPreviouslyWithPendingExcluded);
        return (1 - fractionRemainingOfParcel) * sum;
    }

    /// <summary>
    /// Gets tax deferred as a fraction of cost base (not per share but of cost base as a whole)
    /// </summary>
    private static decimal GetTaxDeferredAsFractionOfCostBase(CloseTradeQuantityObject closeTradeQuantityObject)
    {
        // Unlike the opening overload, only distributions paid on or before the closing trade's
        // date count. The sum is then scaled by the closed piece rather than by the part still
        // held.
        var assignedIncomeQuantityObjects = closeTradeQuantityObject.OpenTradeQuantityObject.OpenTradeBaseObject.AssignedIncomeQuantityObjects.Where(a => !a.IncomeBaseObject.IsPending && a.IncomeBaseObject.IncomePaymentDate <= closeTradeQuantityObject.CloseTradeBaseObject.TransactionDateTime.Date && a.IncomeBaseObject is TrustDistributionObject);
        var distributionPortfolioObjects = assignedIncomeQuantityObjects.Select(a => new { a.Quantity, TrustDistributionObject = (TrustDistributionObject)a.IncomeBaseObject });
        decimal sum = distributionPortfolioObjects.Select(p => (p.Quantity / p.TrustDistributionObject.Quantity) * p.TrustDistributionObject.TaxDeferredIncome).Sum();
        var openTradeQuantityObject = closeTradeQuantityObject.OpenTradeQuantityObject;
        var parcelQuantity = openTradeQuantityObject.QuantitySoldPreviouslyWithPendingExcluded + openTradeQuantityObject.Quantity;
        var closedQuantity = closeTradeQuantityObject.Quantity;
        // For example, closing 40 from a parcel of 100 (0 sold previously plus 100 now) with a sum
        // of 50 returns 0.4 * 50 = 20.
        var fraction = closedQuantity / parcelQuantity;
        return fraction * sum;
    }

    /// <summary>
    /// Subtracts the tax-deferred amount from the value func returns, then divides by quantity
    /// times attributableQuantity. Callers pass the parcel price as quantity and the trade's
    /// quantity as attributableQuantity. If func returns 1000 for price 10 and quantity 100, and 75
    /// is deferred, the result is (1000 - 75) / 1000 = 0.925. With nothing deferred and a func
    /// result equal to price times quantity, it is 1, the value used when the setting is off.
    /// </summary>
    private static decimal GetTaxDeferredComponentOfAttributableCostBase<T>(T openTradeBaseObject, decimal taxDeferred, decimal quantity, decimal attributableQuantity, Func<T, decimal, decimal, decimal> func) where T : OpenTradeBaseObject
    {
        var costBaseOfAllTaxDeferred = func(openTradeBaseObject, quantity, attributableQuantity);
        var costBaseOfAllCashDistributions = costBaseOfAllTaxDeferred - taxDeferred;
        var costBaseOfAttributableTaxDeferred = costBaseOfAllCashDistributions / (quantity * attributableQuantity);
        return costBaseOfAttributableTaxDeferred;
    }

    /// <summary>
    /// Same computation as the cost base variant. Share margin trades use this one, and share
    /// trades use the cost base one.
    /// </summary>
    private static decimal GetTaxDeferredComponentOfAttributableSalePrice<T>(T openTradeBaseObject, decimal taxDeferred, decimal quantity, decimal attributableQuantity, Func<T, decimal, decimal, decimal> func) where T : OpenTradeBaseObject
    {
        var salePriceOfAllTaxDeferred = func(openTradeBaseObject, quantity, attributableQuantity);
        var salePriceOfAllCashDistributions = salePriceOfAllTaxDeferred - taxDeferred;
        var salePriceOfAttributableTaxDeferred = salePriceOfAllCashDistributions / (quantity * attributableQuantity);
        return salePriceOfAttributableTaxDeferred;
    }

    /// <summary>
    /// Adds the trade for one opening, reusing the cached trade when there is one. A cached trade
    /// keeps the quantity it was built with, so the quantity passed here is then ignored.
    /// </summary>
    private static void GetFromOpenTradeBaseObject(IBusinessModelState businessModelState, OpenTradeBaseObject openTradeBaseObject, decimal quantity, ICollection<TradeBase> tradeBases)
    {
        TradeBase tradeBase;

        if (businessModelState.BusinessModelCache.GetOpenTrades().TryGetValue(openTradeBaseObject.TypeSafeOpenTradeBaseObjectID, out tradeBase))
        {
            tradeBases.Add(tradeBase);

            return;
        }

        // The total is the quantity still held (pending included) plus the out-of-range closed
        // quantity passed in.
        var openTradeQuantityUnsold = openTradeBaseObject.CurrentOpenTradeQuantityObject.QuantityUnsoldWithPendingIncluded;
        var totalQuantity = openTradeQuantityUnsold + quantity;

        // A fully sold opening with nothing closed out of range yields no trade and is not cached.
        if (totalQuantity > 0.0M)
        {
            // The share of the parcel the trade stands for. For example, 60 unsold plus 20 closed
            // out of range, against a quantity of 60 and 40 sold previously, gives 80 / 100 = 0.8.
            var fraction = totalQuantity / (openTradeBaseObject.CurrentOpenTradeQuantityObject.Quantity + openTradeBaseObject.CurrentOpenTradeQuantityObject.QuantitySoldPreviouslyWithPendingExcluded);

            if (openTradeBaseObject is OpenShareTradeObject)
            {
                var openShareTradeObject = (OpenShareTradeObject)openTradeBaseObject;

                decimal attributableTaxDeferred;

                // The setting is read from the application store on every build. When it is off,
                // the factor is fixed at 1.0.
                if (AppSettingsStore.Instance.UserPortfolioManagementSettings.TaxDeferredComponentReducesCostBase)
                {
                    var taxDeferred = GetTaxDeferredAsFractionOfCostBase(openTradeBaseObject);
                    attributableTaxDeferred = GetTaxDeferredComponentOfAttributableCostBase(openShareTradeObject, taxDeferred, openTradeBaseObject.CurrentOpenTradeQuantityObject.Price, totalQuantity, TradeValueCalculator.CalculateValue);
                }
                else
                {
                    attributableTaxDeferred = 1.0M;
                }

                tradeBase = new ShareTrade(businessModelState, openShareTradeObject, totalQuantity, attributableTaxDeferred, fraction);
            }
            else if (openTradeBaseObject is OpenShareMarginTradeObject)
            {
                var openShareMarginTradeObject = (OpenShareMarginTradeObject)openTradeBaseObject;

                decimal attributableTaxDeferred;

                if (AppSettingsStore.Instance.UserPortfolioManagementSettings.TaxDeferredComponentReducesCostBase)
                {
                    var taxDeferred = GetTaxDeferredAsFractionOfCostBase(openTradeBaseObject);
                    attributableTaxDeferred = GetTaxDeferredComponentOfAttributableSalePrice(openShareMarginTradeObject, taxDeferred, openTradeBaseObject.CurrentOpenTradeQuantityObject.Price, totalQuantity, TradeValueCalculator.CalculateValue);
                }
                else
                {
                    attributableTaxDeferred = 1.0M;
                }

                tradeBase = new ShareMarginTrade(businessModelState, openShareMarginTradeObject, totalQuantity, attributableTaxDeferred, fraction);
            }
            else if (openTradeBaseObject is OpenFuturesTradeObject)
            {
                var openFuturesTradeObject = (OpenFuturesTradeObject)openTradeBaseObject;

                // Futures and forex trades take no tax-deferred factor.
                tradeBase = new FuturesMarginTrade(businessModelState, openFuturesTradeObject, totalQuantity, fraction);
            }
            else if (openTradeBaseObject is OpenForexTradeObject)
            {
                var openForexTradeObject = (OpenForexTradeObject)openTradeBaseObject;

                tradeBase = new ForexMarginTrade(businessModelState, openForexTradeObject, totalQuantity, fraction);
            }
            else
            {
                // Any other opening type throws, with its runtime type name in the message.
                throw new Exception(string.Format(Invariant($@"{Helpers.OpenTradeBase}: {openTradeBaseObject.GetType()}")));
            }

            // Quote prices are applied before the trade is cached, so a reused trade already
            // carries them.
            if (businessModelState.Options.UseTickerQuotes())
            {
                QuoteLoader.ApplyLatestQuotePrice(businessModelState.PortfolioManagerState.GetDataFeedEngine(), tradeBase, businessModelState.Options.GetQuotesType());
            }

            tradeBases.Add(tradeBase);

            // Registered under the opening's key and later found through GetOpenTrades. Closed
            // pieces are registered under their quantity key and found through
            // GetCloseTradeQuantities instead.
            businessModelState.BusinessModelCache.RegisterTrade(openTradeBaseObject.TypeSafeOpenTradeBaseObjectID, tradeBase);
        }
    }

    /// <summary>
    /// Builds one trade for a single closed quantity piece, pairing the opening it came from with
    /// the closing trade, or reuses the cached trade for that piece.
    /// </summary>
    private static void GetFromCloseTradeQuantityObject(IBusinessModelState businessModelState, CloseTradeBaseObject closeTradeBaseObject, CloseTradeQuantityObject closeTradeQuantityObject, ICollection<TradeBase> tradeBases)
    {
        TradeBase tradeBase;

        if (businessModelState.BusinessModelCache.GetCloseTradeQuantities().TryGetValue(closeTradeQuantityObject.TypeSafeCloseTradeQuantityObjectID, out tradeBase))
        {
            tradeBases.Add(tradeBase);
            return;
        }
        else
        {
            var openTradeQuantityObject = closeTradeQuantityObject.OpenTradeQuantityObject;
            // fraction is the piece's share of its opening parcel, and ratio (below) is its share
            // of the whole closing trade. Closing 30 from a parcel of 100, in a sale of 50, gives
            // fraction 0.3 and ratio 0.6.
            var fraction = closeTradeQuantityObject.Quantity / (openTradeQuantityObject.QuantitySoldPreviouslyWithPendingExcluded + openTradeQuantityObject.Quantity);
            var ratio = closeTradeQuantityObject.Quantity / closeTradeBaseObject.QuantityWithPendingExcluded;

            if (closeTradeBaseObject is CloseShareTradeObject)
            {
                // The opening is cast to the kind that matches the closing. An opening of a
                // different kind makes the cast throw InvalidCastException.
                var openShareTradeObject = (OpenShareTradeObject)openTradeQuantityObject.OpenTradeBaseObject;
                var closeShareTradeObject = (CloseShareTradeObject)closeTradeBaseObject;

                decimal attributableTaxDeferred;

                if (AppSettingsStore.Instance.UserPortfolioManagementSettings.TaxDeferredComponentReducesCostBase)
                {
                    // Uses the closing overload, so only distributions paid by the sale date
                    // count, scaled by the closed quantity.
                    var taxDeferred = GetTaxDeferredAsFractionOfCostBase(closeTradeQuantityObject);
                    attributableTaxDeferred = GetTaxDeferredComponentOfAttributableCostBase(openShareTradeObject, taxDeferred, closeTradeQuantityObject.OpenTradeQuantityObject.Price, closeTradeQuantityObject.Quantity, TradeValueCalculator.CalculateValue);
                }
                else
                {
                    attributableTaxDeferred = 1.0M;
                }

                tradeBase = new ShareTrade(businessModelState, openShareTradeObject, attributableTaxDeferred, fraction, closeTradeQuantityObject, closeShareTradeObject, ratio);
            }
            else if (closeTradeBaseObject is CloseShareMarginTradeObject)
            {
                var openShareMarginTradeObject = (OpenShareMarginTradeObject)openTradeQuantityObject.OpenTradeBaseObject;
                var closeShareMarginTradeObject = (CloseShareMarginTradeObject)closeTradeBaseObject;

                decimal attributableTaxDeferred;

                if (AppSettingsStore.Instance.UserPortfolioManagementSettings.TaxDeferredComponentReducesCostBase)
                {
                    var taxDeferred = GetTaxDeferredAsFractionOfCostBase(closeTradeQuantityObject);
                    attributableTaxDeferred = GetTaxDeferredComponentOfAttributableSalePrice(openShareMarginTradeObject, taxDeferred, closeTradeQuantityObject.OpenTradeQuantityObject.Price, closeTradeQuantityObject.Quantity, TradeValueCalculator.CalculateValue);
                }
                else
                {
                    attributableTaxDeferred = 1.0M;
                }

                tradeBase = new ShareMarginTrade(businessModelState, openShareMarginTradeObject, attributableTaxDeferred, fraction, closeTradeQuantityObject, closeShareMarginTradeObject, ratio);
            }
            else if (closeTradeBaseObject is CloseFuturesTradeObject)
            {
                var openFuturesTradeObject = (OpenFuturesTradeObject)openTradeQuantityObject.OpenTradeBaseObject;
                var closeFuturesTradeObject = (CloseFuturesTradeObject)closeTradeBaseObject;

                tradeBase = new FuturesMarginTrade(businessModelState, openFuturesTradeObject, fraction, closeTradeQuantityObject, closeFuturesTradeObject, ratio);
            }
            else if (closeTradeBaseObject is CloseForexTradeObject)
            {
                var openForexTradeObject = (OpenForexTradeObject)openTradeQuantityObject.OpenTradeBaseObject;
                var closeForexTradeObject = (CloseForexTradeObject)closeTradeBaseObject;

                tradeBase = new ForexMarginTrade(businessModelState, openForexTradeObject, fraction, closeTradeQuantityObject, closeForexTradeObject, ratio);
            }
            else
            {
                // Any other closing type throws, with its runtime type name in the message.
                throw new Exception(string.Format(Invariant($@"{Helpers.CloseTradeBase}: {closeTradeBaseObject.GetType()}")));
            }

            tradeBases.Add(tradeBase);

            // Cached under the closing quantity key, so a later build with the same state reuses
            // this trade.
            businessModelState.BusinessModelCache.RegisterTrade(closeTradeQuantityObject.TypeSafeCloseTradeQuantityObjectID, tradeBase);
        }
    }

    /// <summary>
    /// Message prefixes of the errors raised for trade types no branch handles.
    /// </summary>
    private static class Helpers
    {
        /// <summary>
        /// Each prefix is followed in the message by a colon and the unsupported type's name.
        /// </summary>
        public const string OpenTradeBase = "Unsupported opening trade type";
        public const string CloseTradeBase = "Unsupported closing trade type";
    }
}
