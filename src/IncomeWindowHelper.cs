/*
 * Static helpers for an income wizard, all working through the shared IIncomeWizardContext: one
 * sets the user's default ordinary market, one refreshes the income quantity from open trades, and
 * one spreads that quantity over the page-two open trade models in list order.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;
using System;

public sealed class IncomeWindowHelper
{
    public static void SetDefaultMarket(IIncomeWizardContext context)
    {
        context.IncomeWindowPageOneModel.SelectedMarketObject = context.This.Session.UserObject.DefaultOrdinaryMarketObject;
    }

    public static void AssignQuantities(IIncomeWizardContext context)
    {
        var quantity = context.IncomeBaseObject.Quantity;
        foreach (var current in context.IncomeWindowPageTwoModel.AssignedIncomeQuantityModels)
        {
            // Once the quantity reaches zero the remaining models are set to zero.
            if (!(quantity > 0m))
            {
                current.Quantity = 0m;
                continue;
            }
            // Each model takes what its unsold quantity allows; 100 spread over unsold 60 and 70
            // gives 60 and 40.
            current.Quantity = Math.Min(quantity, current.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.QuantityUnsold);
            quantity -= current.Quantity;
        }
    }

    public static void UpdateQuantity(IIncomeWizardContext context)
    {
        IncomeBaseObject incomeBaseObject = context.IncomeBaseObject;
        // The open quantity is looked up at the ex-income date only when the ticker passes
        // validation; otherwise Quantity keeps its old value.
        if (ValidationHelpers.ValidateTickerBase((System.Windows.FrameworkElement)context.This, incomeBaseObject.StockTickerObject))
        {
            incomeBaseObject.Quantity = OpenTradeQueryBuilder.GetOpenQuantity(false, context.This.Session.UserObject, incomeBaseObject.StockTickerObject, incomeBaseObject.ExIncomeDate);
        }
    }
}
