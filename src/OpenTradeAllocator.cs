/*
 * Keeps a trade's ordered quantity records consistent across stock splits. AllocateSoldQuantities
 * walks the records by ascending Order and carries quantity, price and sold totals into each next
 * record, rescaling them when it is a split. SetQuantityLimits walks them by descending Order and
 * sets each record's sold-quantity bounds from the record after it. Both passes change the objects
 * in place. ResetIdentityConversionRate sets a conversion rate of 1 when source and target
 * currency are the same object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

public static class OpenTradeAllocator
{
  /// <summary>
  /// Only the exact base type and the split subtype are handled; any other subtype reaches the
  /// final throw.
  /// </summary>
  private static void SetQuantityAndPrice(OpenTradeQuantityObject previousQuantityObject, OpenTradeQuantityObject current)
  {
    var currentType = current.GetType();

    if (currentType == typeof(OpenTradeQuantityObject))
    {
      current.Quantity = previousQuantityObject.Quantity;
      current.Price = previousQuantityObject.Price;
      return;
    }

    if (currentType == typeof(OpenTradeSplitQuantityObject))
    {
      var currentSplitQuantityObject = (OpenTradeSplitQuantityObject)current;

      // Unsold shares of the previous record in post-split units: quantity 100 with 30 sold at
      // ratio 2 gives 140.
      var actualQuantity = (previousQuantityObject.Quantity - previousQuantityObject.QuantitySoldWithPendingExcluded) * currentSplitQuantityObject.SplitRatio;

      // Sold totals accumulate and are rescaled: 10 sold earlier plus 30 sold now at ratio 2 gives
      // 80.
      var quantitySoldPreviouslyWithPendingExcluded =
        (previousQuantityObject.QuantitySoldPreviouslyWithPendingExcluded
          + previousQuantityObject.QuantitySoldWithPendingExcluded) * currentSplitQuantityObject.SplitRatio;

      decimal quantity;
      // With 25 unsold at ratio 1.5 the raw value is 37.5, so Down gives 37, Up gives 38 and None
      // keeps 37.5.
      if (currentSplitQuantityObject.RoundingType == RoundingType.Down)
        quantity = Math.Floor(actualQuantity);
      else if (currentSplitQuantityObject.RoundingType == RoundingType.Up)
        quantity = Math.Ceiling(actualQuantity);
      else if (currentSplitQuantityObject.RoundingType == RoundingType.None)
        quantity = actualQuantity;
      else
        throw new InvalidEnumException(currentSplitQuantityObject.RoundingType, "SetQuantityAndPrice");

      currentSplitQuantityObject.QuantitySoldPreviouslyWithPendingExcluded =
        quantitySoldPreviouslyWithPendingExcluded;

      currentSplitQuantityObject.Quantity = quantity;

      // Stored so CalculateQuantity can later rebuild the unrounded amount from the rounded
      // Quantity.
      currentSplitQuantityObject.FractionalQuantity =
        DecimalExtensions.GetFractionalPart(actualQuantity);

      // Price, stop loss and target divide by the ratio, so a price of 50 at ratio 2 becomes 25.
      currentSplitQuantityObject.Price = previousQuantityObject.Price / currentSplitQuantityObject.SplitRatio;

      if (previousQuantityObject.HasStopLoss)
        currentSplitQuantityObject.StopLoss = previousQuantityObject.StopLoss / currentSplitQuantityObject.SplitRatio;

      if (previousQuantityObject.HasTarget)
        currentSplitQuantityObject.Target = previousQuantityObject.Target / currentSplitQuantityObject.SplitRatio;
    }

    else
      throw new Exception(string.Format("{0}: Don't know how to handle {1}",
      "CalculateTradeSplitQuantitiesAndPrice", currentType));
  }

  /// <summary>
  /// Each record is set from its predecessor only after that predecessor has been updated, so
  /// ascending Order is required; an empty input does nothing.
  /// </summary>
  public static void AllocateSoldQuantities(IEnumerable<OpenTradeQuantityObject> openTradeQuantityObjects)
  {
    var orderedQuantityObjects = openTradeQuantityObjects.OrderBy(x => x.Order);

    if (!orderedQuantityObjects.Any())
      return;

    var currentOpenTradeQuantity = orderedQuantityObjects.First();

    currentOpenTradeQuantity.QuantitySoldPreviouslyWithPendingExcluded = 0;
    foreach (var openTradeQuantityObject in orderedQuantityObjects.Skip(1))
    {
      SetQuantityAndPrice(currentOpenTradeQuantity, openTradeQuantityObject);
      currentOpenTradeQuantity = openTradeQuantityObject;
    }
  }

  /// <summary>
  /// Undoes the split rounding: with a fractional part of 0.5, Down gives 37 + 0.5 and Up gives 38
  /// - 1 + 0.5, both 37.5.
  /// </summary>
  private static decimal CalculateQuantity(decimal originalQuantity, decimal fractionalQuantity, RoundingType roundingType)
  {
    switch (roundingType)
    {
      case RoundingType.Down:
        return originalQuantity + fractionalQuantity;
      case RoundingType.Up:
        return fractionalQuantity > 0 ? originalQuantity - 1 + fractionalQuantity : originalQuantity;
      case RoundingType.None:
        return originalQuantity;
      default:
        throw new InvalidEnumException(roundingType, "CalculatePreviousQuantity");
    }
  }

  /// <summary>
  /// Here the previous object is the later record in Order, because SetQuantityLimits walks in
  /// descending order.
  /// </summary>
  private static void CalculateMaxMinSoldQuantitiesAllowed(OpenTradeQuantityObject previousQuantityObject, OpenTradeQuantityObject current)
  {
    var previousType = previousQuantityObject.GetType();

    if (previousType == typeof(OpenTradeQuantityObject))
    {
      var previousQuantityUnsold = previousQuantityObject.QuantityUnsold;
      current.MaxSoldQuantityAllowed = current.QuantitySold + previousQuantityUnsold;
      current.MinQuantityAllowed = current.QuantitySold + previousQuantityObject.QuantitySold;
      return;
    }

    if (previousType == typeof(OpenTradeSplitQuantityObject))
    {
      var previousQuantityObjectSplit = (OpenTradeSplitQuantityObject) previousQuantityObject;

      var previousQuantityUnsold = previousQuantityObjectSplit.QuantityUnsold;

      // With nothing unsold the fraction is not added back, so the maximum is just the current
      // sold amount.
      if (previousQuantityUnsold == 0)
        current.MaxSoldQuantityAllowed = current.QuantitySold;
      else
      {
        // Converts unsold shares back to pre-split units: 37 unsold, fraction 0.5, Down, ratio 1.5
        // gives 37.5 / 1.5 = 25.
        var previousQuantity = CalculateQuantity(previousQuantityUnsold,
          previousQuantityObjectSplit.FractionalQuantity, previousQuantityObjectSplit.RoundingType)/
                               previousQuantityObjectSplit.SplitRatio;
        current.MaxSoldQuantityAllowed = current.QuantitySold + previousQuantity;
      }

      var previousObjectQuantityExcludingFraction = CalculateQuantity(previousQuantityObjectSplit.Quantity,
        previousQuantityObjectSplit.FractionalQuantity, previousQuantityObjectSplit.RoundingType);

      // When the later record has sold its whole unrounded quantity, that full quantity sets the
      // minimum; otherwise only its sold amount does.
      if (previousQuantityObjectSplit.QuantitySold >= previousObjectQuantityExcludingFraction)
      {
        var minSoldQuantityAllowed = previousObjectQuantityExcludingFraction/
                                     previousQuantityObjectSplit.SplitRatio;
        current.MinQuantityAllowed = current.QuantitySold + minSoldQuantityAllowed;
        return;
      }
      
      var minSoldQuantityAllowedSimple = previousQuantityObjectSplit.QuantitySold / previousQuantityObjectSplit.SplitRatio;
      current.MinQuantityAllowed = current.QuantitySold + minSoldQuantityAllowedSimple;
    }

    else
      throw new Exception(string.Format("{0}: Don't know how to handle {1}",
        "CalculateTradeSplitQuantitiesAndPrice", previousType));
  }


  /// <summary>
  /// The last record by Order may sell its whole Quantity and has a minimum of 0; each earlier
  /// record is then bounded by the record after it.
  /// </summary>
  public static void SetQuantityLimits(IEnumerable<OpenTradeQuantityObject> openTradeQuantityObjects)
  {
    if (!openTradeQuantityObjects.Any())
      return;

    var orderedQuantityObjects = openTradeQuantityObjects.OrderByDescending(x => x.Order);

    var currentOpenTradeQuantity = orderedQuantityObjects.First();
    currentOpenTradeQuantity.MaxSoldQuantityAllowed = currentOpenTradeQuantity.Quantity;
    currentOpenTradeQuantity.MinQuantityAllowed = 0;

    foreach (var openTradeQuantityObject in orderedQuantityObjects.Skip(1))
    {
      CalculateMaxMinSoldQuantitiesAllowed(currentOpenTradeQuantity, openTradeQuantityObject);
      currentOpenTradeQuantity = openTradeQuantityObject;
    }
  }

  /// <summary>
  /// The object casts force a reference comparison, so only the very same currency instance resets
  /// the rate; any other rate is left unchanged.
  /// </summary>
  public static void ResetIdentityConversionRate(ITradeObject tradeObject)
  {
    if ((object)tradeObject.CurrencyConversionRateObject.SourceCurrencyObject ==
        (object)tradeObject.CurrencyConversionRateObject.TargetCurrencyObject)
      tradeObject.CurrencyConversionRateObject.ConversionRate = 1;
  }
}
