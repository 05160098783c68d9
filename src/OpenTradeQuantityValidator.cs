/*
 * Checks the entry orders of an open trade in the "EntryOrder" rule set, which FluentValidation
 * runs only when that rule set is requested. Price and quantity must be positive. Rows other than
 * the last one must also meet a minimum quantity. Stop-loss and target prices are checked only
 * when they are present, and their direction depends on whether the parent trade is long or short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class OpenTradeQuantityValidator : AbstractValidator<OpenTradeQuantityObject>
{
   public OpenTradeQuantityValidator()
   {
      RuleSet("EntryOrder",
              delegate
              {
                 RuleFor(owl => owl.Price).GreaterThan(decimal.Zero).WithName("EntryOrderPrice");
                 RuleFor(owl => owl.Quantity).GreaterThan(decimal.Zero).WithName("EntryOrderQuantity");
                 // Skips the minimum for a trade's only row and for its row with the highest
                 // Order. With Orders 1, 2 and 3, rows 1 and 2 must reach MinQuantityAllowed and
                 // row 3 is exempt.
                 RuleFor(owl => owl.Quantity).GreaterThanOrEqualTo(owl => owl.MinQuantityAllowed)
                                             .When(owl =>
                                                           {
                                                              bool result;
                                                              // With a single row the condition is false, so that
                                                              // row is never checked against the minimum.
                                                              if (owl.OpenTradeBaseObject.OpenTradeQuantityObjects.Count > 1)
                                                              {
                                                                 // Sorts the parent's rows by Order, highest first,
                                                                 // and compares this row with the first one using !=.
                                                                 result =
                                                                    owl !=
                                                                    owl.OpenTradeBaseObject.OpenTradeQuantityObjects
                                                                       .OrderByDescending(
                                                                                          order =>
                                                                                          order.Order)
                                                                       .First();
                                                              }
                                                              else
                                                              {
                                                                 result = false;
                                                              }

                                                              return result;
                                                           }).WithName("EntryOrderQuantity");
                 // A positive stop is required only when HasStopLoss is set.
                 RuleFor(owl => owl.StopLoss).GreaterThan(decimal.Zero).When(owl => owl.HasStopLoss).WithName("EntryOrderStopLoss");
                 // A long stop must sit below the entry price and a short stop above it; for
                 // example, a long at 50 accepts 45 and rejects 55.
                 RuleFor(owl => owl.StopLoss).LessThan(owl => owl.Price)
                                             .When(owl => owl.HasStopLoss && owl.OpenTradeBaseObject.PositionType == PositionType.Long).WithName("EntryOrderStopLossPrice");
                 RuleFor(owl => owl.StopLoss).GreaterThan(owl => owl.Price)
                                             .When(owl => owl.HasStopLoss && owl.OpenTradeBaseObject.PositionType == PositionType.Short).WithName("EntryOrderStopLossPrice");
                 // A long target must be above the entry price and a short target below it, so a
                 // long at 50 accepts 60.
                 RuleFor(owl => owl.Target).GreaterThan(owl => owl.Price).When(owl => owl.HasTarget && owl.OpenTradeBaseObject.PositionType == PositionType.Long).WithName("EntryOrderTarget");
                 RuleFor(owl => owl.Target).LessThan(owl => owl.Price).When(owl => owl.HasTarget && owl.OpenTradeBaseObject.PositionType == PositionType.Short).WithName("EntryOrderTarget");
              });
   }
}

