/*
 * Wires an open-trade entry window to its output field formulas, trade expenses and currency state
 * through property-change links, and saves the trade once checks pass. Defaults come from the
 * session user. Choosing an instrument formula builds the window's OutputFieldFormulas, and each
 * watched trade value is then pushed into every formula as a named parameter. The handlers in
 * LinkOpenTradeFields are guarded on OutputFieldFormulas being non-null, so they do nothing until
 * LinkInstrumentAndTicker's instrument handler has assigned it. Saving validates the brokerage
 * formula and ticker, rejects duplicate expense names, and then runs the expense calculation.
 */
using PropertyChangedLinker = PortfolioManager.Util.PropertyChangedLinker;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util;

/// <summary>
/// Holds only static methods that act on a window passed in through IOpenTradeWindow, so the class
/// keeps no state of its own.
/// </summary>
public sealed class TradeWindowBindings
{
    /// <summary>
    /// Overwrites whatever account and brokerage formula the open trade already holds with the
    /// current user's defaults.
    /// </summary>
    public static void ApplyDefaultAccountAndBrokerage(IOpenTradeWindow openTradeWindow)
    {
        openTradeWindow.OpenTradeBaseObject.AccountObject = openTradeWindow.This.Session.UserObject
           .DefaultAccountObject;

        openTradeWindow.OpenTradeBaseObject.BrokerageFormulaObject = openTradeWindow.This.Session
                                                                                    .UserObject
                                                                                    .DefaultBrokerageFormulaObject;
    }

    /// <summary>
    /// Registers two links. One rebuilds the formula list when the instrument formula changes. The
    /// other spreads the ticker's currency to the conversion rate, the trade expenses and the trade
    /// currency state.
    /// </summary>
    public static void LinkInstrumentAndTicker(
        PropertyChangedLinker.PropertyChangedLinks links,
        IOpenTradeWindow                           openTradeWindow)
    {
        // Runs only while the selected instrument formula is non-null, so clearing the selection
        // leaves the previous OutputFieldFormulas in place.
        links.WatchShallow(
            openTradeWindow,
            ow => ow.SelectedInstrumentFormulaObject,
            () => openTradeWindow.SelectedInstrumentFormulaObject != null,
            () =>
                {
                    var outputFieldFormulasList =
                        new OutputFieldFormulasList(
                            openTradeWindow.BusinessModelState,
                            openTradeWindow.SelectedInstrumentFormulaObject);

                    // The filter is registered and then applied before BusinessModels is read
                    // below, so only enabled formulas contribute parameters.
                    outputFieldFormulasList.AddWhereEnabledEqualsFilter(true);
                    outputFieldFormulasList.ApplyFilters();

                    // Select is deferred in LINQ, so the parameter dictionaries are projected only
                    // when AddOpenTradeFields enumerates them.
                    IEnumerable<IDictionary<string, object>> enumerable =
                        outputFieldFormulasList.BusinessModels.Select(
                            (OutputFieldFormula a) => a.Parameters);

                    TradeRecordWriter.AddOpenTradeFields(openTradeWindow.OpenTradeBaseObject, enumerable);

                    // Assigned after the trade fields are added; from here on the guards in
                    // LinkOpenTradeFields pass.
                    openTradeWindow.OutputFieldFormulas =
                        outputFieldFormulasList;
                });

        // This link has no condition, so it also fires when the ticker is cleared; the null check
        // below then skips currency propagation, but the trade currency state is still updated.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject,
            otb => otb.TickerBaseObject,
            () =>
                {
                    if (openTradeWindow.OpenTradeBaseObject.TickerBaseObject != null)
                    {
                        CurrencyObject currencyObject =
                            openTradeWindow.OpenTradeBaseObject.TickerBaseObject.CurrencyObject;

                        // The conversion rate converts from the ticker's currency.
                        openTradeWindow.OpenTradeBaseObject.CurrencyConversionRateObject
                                      .SourceCurrencyObject = currencyObject;

                        foreach (TradeExpenseObject databaseModelObject in openTradeWindow.TradeExpensesSession
                                    .DatabaseModelObjectCollection)
                        {
                            // assign currency object to trade expense objects if they are not customized
                            if (!databaseModelObject.IsCurrencyDifferent)
                            {
                                databaseModelObject.CurrencyObject = currencyObject;
                            }

                            // Runs for every expense, customized or not, so each expense's rate
                            // always converts into the trade's currency.
                            databaseModelObject.ToTradeCurrencyCurrencyConversionRateObject
                                              .TargetCurrencyObject = currencyObject;
                        }
                    }

                    // Reads the currency through TradeObject and its ticker via MapIfNotDefault,
                    // so a missing object along the chain yields the default instead of throwing.
                    openTradeWindow.CurrencyState.TradeState.CurrencyObject =
                        openTradeWindow.TradeObject
                                     .MapIfNotDefault(
                                          ito => ito.TickerBaseObject)
                                     .MapIfNotDefault(
                                          tbo => tbo.CurrencyObject);
                });
    }

    /// <summary>
    /// Each link below copies one trade value into every output field formula under a fixed
    /// parameter name, skipped while OutputFieldFormulas is null.
    /// </summary>
    public static void LinkOpenTradeFields(
        PropertyChangedLinker.PropertyChangedLinks links,
        IOpenTradeWindow                           openTradeWindow)
    {
        // Deep watch on each expense, so edits inside an expense trigger it too; pending expenses
        // are left out of the parameters.
        links.WatchDeep(
            openTradeWindow.TradeExpensesSession,
            tes => tes.DatabaseModelObjectCollection.Each(),
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                TradeRecordWriter.SetExpenseParameters(
                    openTradeWindow.TradeExpensesSession.DatabaseModelObjectCollection.Where(
                        teo => !teo.IsPending),
                    openTradeWindow.OutputFieldFormulas));

        // Sends the market's typed ID, not the market object, under the market ID field.
        links.WatchShallow(
            openTradeWindow,
            ow => ow.SelectedMarketObject,
            () => openTradeWindow.SelectedMarketObject != null && openTradeWindow.OutputFieldFormulas != null,
            () =>
                {
                    ModelKey<MarketObject> typeSafeMarketObjectID =
                        openTradeWindow.SelectedMarketObject.TypeSafeMarketObjectID;

                    openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                        PortfolioManager.Constant.OutputFieldConstant.MarketIDField,
                        typeSafeMarketObjectID);
                });

        // The key is the property name produced by nameof, and the value is the ticker's typed ID.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject,
            otb => otb.TickerBaseObject,
            () => openTradeWindow.OpenTradeBaseObject.TickerBaseObject != null &&
                  openTradeWindow.OutputFieldFormulas != null,
            () =>
                {
                    ModelKey<TickerBaseObject> typeSafeTickerBaseObjectID =
                        openTradeWindow.OpenTradeBaseObject.TickerBaseObject.TypeSafeTickerBaseObjectID;

                    openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                        nameof(ITradeObject.TickerBaseObject),
                        typeSafeTickerBaseObjectID);
                });

        // Same pattern as the ticker link: property name as key, typed account ID as value.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject,
            otb => otb.AccountObject,
            () => openTradeWindow.OpenTradeBaseObject.AccountObject != null &&
                  openTradeWindow.OutputFieldFormulas != null,
            () =>
                {
                    ModelKey<AccountObject> typeSafeAccountObjectID =
                        openTradeWindow.OpenTradeBaseObject.AccountObject.TypeSafeAccountObjectID;

                    openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                        nameof(ITradeObject.AccountObject),
                        typeSafeAccountObjectID);
                });

        // Deep watch over the trade groups, so both adding or removing a group and changes inside
        // one re-send the ID list.
        links.WatchDeep(
            openTradeWindow.OpenTradeBaseObject,
            otb => otb.TradeGroupObjects.Each(),
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                {
                    var typeSafeTradeGroupObjectIDs =
                        openTradeWindow.OpenTradeBaseObject.TradeGroupObjects.Select(
                                             tgo => tgo.TypeSafeTradeGroupObjectID)
                                       .ToArray();

                    // With no groups, the parameter gets the shared instance from
                    // SharedInstanceHolder instead of an empty array; the return keeps the array
                    // call below from overwriting it.
                    if (typeSafeTradeGroupObjectIDs.Length == 0)
                    {
                        openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                            PortfolioManager.Constant.OutputFieldConstant.TradeGroupIDsField,
                            SharedInstanceHolder.GetInstance());

                        return;
                    }

                    openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                        PortfolioManager.Constant.OutputFieldConstant.TradeGroupIDsField,
                        typeSafeTradeGroupObjectIDs);
                });

        // The parameter name comes from StringResolver rather than from nameof like the other
        // links.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrencyConversionRateObject,
            ccr => ccr.ConversionRate,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    StringResolver.GetString(-997496944),
                    openTradeWindow.OpenTradeBaseObject.CurrencyConversionRateObject.ConversionRate));

        // The date is passed as-is, with no conversion.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject,
            otb => otb.TransactionDateTime,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(ITradeObject.TransactionDateTime),
                    openTradeWindow.OpenTradeBaseObject.TransactionDateTime));

        // Price, quantity, stop and target values are sent under the parameter names the trade
        // record writer gives them, so a formula sees the edited value under the same name.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.Price,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(OpenTradeQuantityObject.Price),
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Price));

        // Unlike its neighbours, quantity is sent under the total-quantity-to-sell field name
        // rather than under its own property name.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.Quantity,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    PortfolioManager.Constant.OutputFieldConstant.TotalQuantityToSellField,
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Quantity));

        // The stop-loss flag and the stop-loss value travel as separate parameters, so a formula
        // can see a value while the flag is false.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.HasStopLoss,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(OpenTradeQuantityObject.HasStopLoss),
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.HasStopLoss));

        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.StopLoss,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(OpenTradeQuantityObject.StopLoss),
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.StopLoss));

        // Target follows the same flag-plus-value split as stop loss.
        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.HasTarget,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(OpenTradeQuantityObject.HasTarget),
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.HasTarget));

        links.WatchShallow(
            openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject,
            otq => otq.Target,
            () => openTradeWindow.OutputFieldFormulas != null,
            () =>
                openTradeWindow.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    nameof(OpenTradeQuantityObject.Target),
                    openTradeWindow.OpenTradeBaseObject.CurrentOpenTradeQuantityObject.Target));
    }

    /// <summary>
    /// Does nothing when validation fails, shows a warning on duplicate expense names, and
    /// otherwise calculates the trade expenses.
    /// </summary>
    public static void SaveTradeIfValid(IOpenTradeWindow openTradeWindow)
    {
        // The && short-circuits, so the ticker is validated only when the brokerage formula check
        // passes.
        if (ValidationHelpers.ValidateBrokerageFormula(
                openTradeWindow.This,
                openTradeWindow.OpenTradeBaseObject.BrokerageFormulaObject)
         && ValidationHelpers.ValidateTickerBase(
                openTradeWindow.This,
                openTradeWindow.OpenTradeBaseObject.TickerBaseObject))
        {
            if (!TradeWindowHelper.HasDuplicateExpenseNames(
                    openTradeWindow.TradeExpensesSession.DatabaseModelObjectCollection))
            {
                // The same dictionary instance goes to the row writer and then to the expense
                // calculation, so anything the writer puts into it reaches the calculation.
                var dictionary = new Dictionary<string, object>();

                TradeExportRows.WriteOpenTradeRows(
                    openTradeWindow.OpenTradeBaseObject,
                    ChartSeriesFactory.Yield(dictionary));

                // Expenses are computed from the brokerage formula's expense formulas into the
                // current expenses session.
                TradeWindowHelper.CalculateTradeExpenses(
                    openTradeWindow.This,
                    openTradeWindow.This.PortfolioManagerState,
                    openTradeWindow.OpenTradeBaseObject.BrokerageFormulaObject.TradeExpenseFormulaObjects,
                    openTradeWindow.TradeExpensesSession,
                    dictionary,

                    // add extra parameter object
                    new object[] { openTradeWindow.OpenTradeBaseObject.CurrencyConversionRateObject });
            }
            else
            {
                // Reached when expense names repeat; nothing is calculated in that case.
                TradeWindowHelper.ShowWarningDialog(openTradeWindow.This);
            }
        }
    }
}
