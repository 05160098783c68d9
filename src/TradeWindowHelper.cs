/*
 * Static helpers for a trade entry window. They set the default instrument formula from the
 * session user and wire property-change watchers so trade expenses follow the trade's date,
 * account and currency. They also decide how each expense's account-currency conversion rate is
 * sourced, and run ordered expense formulas into expense objects. LinkTradeWindowProperties
 * registers watchers on a PropertyChangedLinks; most either copy trade values into expenses not
 * flagged as different, or mirror the selected expense into CurrencyState.TradeExpenseState.
 * Changes to TradeState or TradeExpenseState then re-run Apply and
 * TradeUserInterfaceRules.UpdateUserInterfaceState, so the currency rules and UI flags stay in
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion;

/// <summary>
/// All members are static and take the window or its objects as arguments.
/// </summary>
public sealed class TradeWindowHelper
{
    /// <summary>
    /// Overwrites whatever formula the window had selected with the session user's forex default;
    /// the three methods below do the same for futures, share margin and share trades.
    /// </summary>
    public static void SetDefaultForexInstrumentFormula(ITradeWindow tw)
    {
        tw.SelectedInstrumentFormulaObject = tw.This.Session.UserObject.DefaultForexInstrumentFormulaObject;
    }

    public static void SetDefaultFuturesInstrumentFormula(ITradeWindow tw)
    {
        tw.SelectedInstrumentFormulaObject = tw.This.Session.UserObject.DefaultFuturesInstrumentFormulaObject;
    }

    public static void SetDefaultShareMarginInstrumentFormula(ITradeWindow tw)
    {
        tw.SelectedInstrumentFormulaObject = tw.This.Session.UserObject.DefaultShareMarginInstrumentFormulaObject;
    }

    public static void SetDefaultShareInstrumentFormula(ITradeWindow tw)
    {
        tw.SelectedInstrumentFormulaObject = tw.This.Session.UserObject.DefaultShareInstrumentFormulaObject;
    }

    /// <summary>
    /// Returns true when no open-trade quantity has any close-trade quantity attached, including
    /// when the trade has no open quantities at all.
    /// </summary>
    public static bool AreAllOpenTradeQuantitiesClosed(OpenTradeBaseObject o)
    {
        return !o.OpenTradeQuantityObjects.Select(@in => @in.CloseTradeQuantityObjects.Count).Any(a => a > 0);
    }

    public static void LinkTradeWindowProperties(PortfolioManager.Util.PropertyChangedLinker.PropertyChangedLinks pcl, ITradeWindow w)
    {
        // Expenses whose IsTransactionDateTimeDifferent is false follow the trade's date; expenses
        // flagged as different keep their own date.
        pcl.WatchShallow(w.TradeObject, i => i.TransactionDateTime, () =>
        {
            foreach (var tradeExpenseObject in w.TradeExpensesSession.DatabaseModelObjectCollection)
            {
                if (!tradeExpenseObject.IsTransactionDateTimeDifferent)
                {
                    tradeExpenseObject.TransactionDateTime = w.TradeObject.TransactionDateTime;
                }
            }
        });

        // A new account retargets the trade's conversion rate to the account currency and is
        // pushed to every expense not flagged IsAccountDifferent.
        pcl.WatchShallow(w.TradeObject, i => i.AccountObject, () =>
        {
            var account = w.TradeObject.AccountObject;
            if (account != null)
            {
                var currency = account.CurrencyObject;

                w.TradeObject.CurrencyConversionRateObject.TargetCurrencyObject = currency;

                foreach (var tradeExpenseObject in w.TradeExpensesSession.DatabaseModelObjectCollection)
                {
                    if (!tradeExpenseObject.IsAccountDifferent)
                    {
                        tradeExpenseObject.AccountObject = account;
                    }
                }
            }

            // Runs even when the account is null, so the trade state's account currency is
            // refreshed in both cases.
            w.CurrencyState.TradeState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(w.TradeObject, t => t.AccountObject), a => a.CurrencyObject);
        });
        // With an expense selected and its date flag cleared, the expense's date is reset to the
        // trade's date; the two watchers below do the same for currency and account.
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsTransactionDateTimeDifferent, () => w.SelectedTradeExpenseObject != null && !w.SelectedTradeExpenseObject.IsTransactionDateTimeDifferent, () =>
        {
            w.SelectedTradeExpenseObject.TransactionDateTime = w.TradeObject.TransactionDateTime;
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsCurrencyDifferent, () => w.SelectedTradeExpenseObject != null && !w.SelectedTradeExpenseObject.IsCurrencyDifferent, () =>
        {
            // The trade conversion's source currency is the trade side, so clearing the flag puts
            // the expense back in the trade's currency.
            w.SelectedTradeExpenseObject.CurrencyObject = w.TradeObject.CurrencyConversionRateObject.SourceCurrencyObject;
        });

        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsAccountDifferent, () => w.SelectedTradeExpenseObject != null && !w.SelectedTradeExpenseObject.IsAccountDifferent, () =>
        {
            w.SelectedTradeExpenseObject.AccountObject = w.TradeObject.AccountObject;
        });

        // The expense currency becomes the source of both of its conversion rates; Apply may later
        // replace the to-account source with the trade currency.
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.CurrencyObject, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.SelectedTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject = w.SelectedTradeExpenseObject.CurrencyObject;
            w.SelectedTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = w.SelectedTradeExpenseObject.CurrencyObject;
        });
        // The to-account rate always converts into the currency of the expense's own account.
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.AccountObject, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.SelectedTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(w.SelectedTradeExpenseObject, e => e.AccountObject), a => a.CurrencyObject);
        });

        // Any change inside TradeState re-runs Apply on every expense before the UI state is
        // recomputed, so the UI reads the flags Apply just set.
        pcl.WatchDeep(w.CurrencyState.TradeState, t => t, () =>
        {
            foreach (var tradeExpenseObject in w.TradeExpensesSession.DatabaseModelObjectCollection)
            {
                Apply(w.CurrencyState.TradeState, tradeExpenseObject);
            }

            TradeUserInterfaceRules.UpdateUserInterfaceState(w.CurrencyState, w.UserInterfaceState);
        });

        // Only the selected expense is re-evaluated here, but Apply still uses TradeState as the
        // reference for the trade currency.
        pcl.WatchDeep(w.CurrencyState.TradeExpenseState, t => t, () => w.SelectedTradeExpenseObject != null, () =>
        {
            Apply(w.CurrencyState.TradeState, w.SelectedTradeExpenseObject);
            TradeUserInterfaceRules.UpdateUserInterfaceState(w.CurrencyState, w.UserInterfaceState);
        });

        // The expense currency section is enabled only while an expense is selected.
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject, () =>
        {
            w.CurrencyState.TradeExpenseState.IsEnabled = w.SelectedTradeExpenseObject != null;
        });
        // This watcher and the ones below mirror the selected expense into TradeExpenseState,
        // which the deep watcher above observes.
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsAccountDifferent, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.IsAccountDifferent = w.SelectedTradeExpenseObject.IsAccountDifferent;
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.AccountObject, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(w.SelectedTradeExpenseObject, e => e.AccountObject), a => a.CurrencyObject);
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.CurrencyObject, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.CurrencyObject = w.SelectedTradeExpenseObject.CurrencyObject;
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsTransactionDateTimeDifferent, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.IsTransactionDateTimeDifferent = w.SelectedTradeExpenseObject.IsTransactionDateTimeDifferent;
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.IsToTradeCurrencyCurrencyConversionRateAvailable = w.SelectedTradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable;
        });
        pcl.WatchShallow(w, t => t.SelectedTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable, () => w.SelectedTradeExpenseObject != null, () =>
        {
            w.CurrencyState.TradeExpenseState.IsToAccountCurrencyCurrencyConversionRateAvailable = w.SelectedTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable;
        });
    }

    /// <summary>
    /// Does nothing unless the trade state is enabled and valid and the expense has both a currency
    /// and an account.
    /// </summary>
    private static void Apply(TradeState tradeState, TradeExpenseObject tradeExpenseObject)
    {
        if (tradeState.IsEnabled && tradeState.IsValid && tradeExpenseObject.CurrencyObject != null && tradeExpenseObject.AccountObject != null)
        {
            var transactionCurrencyMatchesWithTradeCurrency = tradeExpenseObject.CurrencyObject == tradeState.CurrencyObject;
            var transactionCurrecyMatchesWithAccountCurrency = tradeExpenseObject.CurrencyObject == tradeExpenseObject.AccountObject.CurrencyObject;

            if (!transactionCurrencyMatchesWithTradeCurrency)
            {
                // Example: trade in USD, expense in EUR, account in GBP, same date and account as
                // the trade, a EUR-to-USD rate available and none for EUR-to-GBP. The to-account
                // rate then starts from USD, converting via the trade currency.
                if (!transactionCurrecyMatchesWithAccountCurrency && !tradeExpenseObject.IsTransactionDateTimeDifferent && !tradeExpenseObject.IsAccountDifferent && tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable && !tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable)
                {
                    tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = true;
                    tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = tradeState.CurrencyObject;
                }
                else
                {
                    // Otherwise the to-account rate converts straight from the expense's own
                    // currency.
                    tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
                    tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = tradeExpenseObject.CurrencyObject;
                }
            }
            else
            {
                tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
                tradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = tradeExpenseObject.CurrencyObject;
            }

            // Only ever sets the flag to true, never clears it. Once it is true, a later run fails
            // the check at the via-trade branch and converts directly.
            if (!transactionCurrencyMatchesWithTradeCurrency && !transactionCurrecyMatchesWithAccountCurrency && !tradeExpenseObject.IsTransactionDateTimeDifferent && !tradeExpenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable)
            {
                tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = true;
            }
            else
            {
                // Example: trade USD, expense EUR, account GBP, expense with its own date: a
                // direct EUR-to-GBP rate is marked available.
                if (!transactionCurrencyMatchesWithTradeCurrency && !transactionCurrecyMatchesWithAccountCurrency && (tradeExpenseObject.IsTransactionDateTimeDifferent || tradeExpenseObject.IsAccountDifferent))
                {
                    tradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = true;
                }
            }
        }
    }

    /// <summary>
    /// The trade currency comes from the ticker's currency, while the account currency comes from
    /// the account, so the two can differ.
    /// </summary>
    public static void UpdateTradeCurrencyState(TradeState tradeState, ITradeObject tradeObject)
    {
        tradeState.IsEnabled = true;
        tradeState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(tradeObject, t => t.AccountObject), a => a.CurrencyObject);
        tradeState.CurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(tradeObject, t => t.TickerBaseObject), t => t.CurrencyObject);
    }

    public static void ShowWarningDialog(FrameworkElement parent)
    {
        // MessageBoxImage.Hand shows the stop/error icon, even though the caption says Warning.
        DXMessageBox.Show(parent, "Already exists", "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    /// <summary>
    /// Stops at the first repeated name and returns false for an empty sequence. The default string
    /// comparison is case-sensitive, and two null names count as a duplicate.
    /// </summary>
    public static bool HasDuplicateExpenseNames(IEnumerable<TradeExpenseObject> expenses)
    {
        var hash = new HashSet<string>();
        foreach (var expense in expenses)
        {
            if (!hash.Add(expense.Name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the formulas in ascending Order and matches results to existing expenses by name,
    /// creating missing ones through the repository with the given arguments.
    /// </summary>
    public static void CalculateTradeExpenses(FrameworkElement parent, ViewContext2 context, IEnumerable<TradeExpenseFormulaObject> orders, IObjectRepository<TradeExpenseObject> col, Dictionary<string, object> userInputValues, object[] arguments)
    {
        var orderedOrders = orders.OrderBy(i => i.Order);

        // ToDictionary throws ArgumentException if two existing expenses share a name.
        var expenseNameToObject = col.DatabaseModelObjectCollection.ToDictionary(i => i.Name);
        // Copied so that results added for earlier formulas are visible to later ones without
        // changing the caller's dictionary.
        var updatedUserInputValues = new Dictionary<string, object>(userInputValues);

        IBusinessModelState businessModelState = new BusinessModelContext(context, col.GetUnitOfWorkProvider());

        foreach (var tradeExpenseFormulaObject in orderedOrders)
        {
            var formulaRunner = new FormulaRunner(businessModelState, tradeExpenseFormulaObject.FormulaObject);
            formulaRunner.ApplyTradeExpenseFormula(tradeExpenseFormulaObject);
            var runFormulaResult = formulaRunner.Evaluate(updatedUserInputValues);

            if (runFormulaResult.GetKind() == ResultState.Success)
            {
                if (!runFormulaResult.Value.IsNull())
                {
                    // Double results go through the nullable converter; a null amount from either
                    // path is stored as 0 below.
                    var amount = runFormulaResult.Value.IsDouble() ? NullableDecimalConverter.TryToNullableDecimal(runFormulaResult.Value.AsDouble()) : runFormulaResult.Value.AsDecimal();

                    // Stores the whole result object, not the converted amount, under the
                    // formula's name for later formulas to read.
                    updatedUserInputValues[tradeExpenseFormulaObject.Name] = runFormulaResult;

                    if (!expenseNameToObject.TryGetValue(tradeExpenseFormulaObject.Name, out var tradeExpenseObject))
                    {
                        tradeExpenseObject = col.CreateObject<TradeExpenseObject>(arguments);
                        tradeExpenseObject.Name = tradeExpenseFormulaObject.Name;
                    }

                    tradeExpenseObject.Amount = amount.HasValue ? amount.Value : 0;
                    tradeExpenseObject.IsCurrencyDifferent = tradeExpenseFormulaObject.IsCurrencyDifferent;

                    // When the formula does not override the currency, the expense keeps the
                    // currency it already had.
                    if (tradeExpenseFormulaObject.IsCurrencyDifferent)
                    {
                        tradeExpenseObject.CurrencyObject = tradeExpenseFormulaObject.CurrencyObject;
                    }
                }
                else
                {
                    // A null result shows a generic error and the loop moves on to the next
                    // formula; nothing is recorded for this name.
                    ValidationHelpers.ShowErrorMessage(parent);
                }
            }
            else
            {
                // A failed formula reports its error and the loop continues. Later formulas that
                // refer to this name see only whatever the caller supplied for it.
                ValidationHelpers.ShowOperationResultError(parent, runFormulaResult.GetError());
            }
        }
    }
}
