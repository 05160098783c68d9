/*
 * Keeps a trade's expenses, their currency-conversion rates and a shared currency-state object in
 * step with what the user edits in a trade or trade-expense view. Each bind method registers
 * callbacks on a PropertyChangedLinks instance, keyed on a property path of the view and usually
 * guarded by a condition delegate. Values flow down from the trade base to its expenses, and from
 * the model into view.CurrencyState. CurrencyState ties the two methods together: its TradeState
 * mirrors the trade's account and ticker currencies. A change to TradeState or TradeExpenseState
 * reruns Init on the affected expenses and then TradeUserInterfaceRules.UpdateUserInterfaceState.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion;
using PortfolioManager.Util.PropertyChangedLinker;

public sealed class TradeViewCurrencyBinder
{
    /// <summary>
    /// Wires a trade-level view. Most watchers are guarded by view.TradeBase != null, because their
    /// callbacks dereference it.
    /// </summary>
    public static void BindTradeBaseDetail(PropertyChangedLinks links, IFinalTradeBaseDetailViewControl view)
    {
        // Expenses that have not flagged their own date follow the trade's TransactionDateTime.
        // Flagged expenses keep theirs.
        links.WatchShallow(view, x => x.TradeBase.TransactionDateTime, () => view.TradeBase != null, () =>
            {
                foreach(var t in view.TradeBase.TradeExpenses)
                {
                    if(t.IsTransactionDateTimeDifferent)
                    {
                        continue;
                    }

                    t.TransactionDateTime = view.TradeBase.TransactionDateTime;
                }
            });

        // The account's currency becomes the target of the trade's conversion rate. The account is
        // also copied to every expense not flagged IsAccountDifferent.
        links.WatchShallow(view, x => x.TradeBase.AccountObject, () => view.TradeBase != null, () =>
        {
            var account = view.TradeBase.AccountObject;

            if(account != null)
            {
                var currency = account.CurrencyObject;

                view.TradeBase.CurrencyConversionRate.TargetCurrencyObject = currency;

                foreach(var t in view.TradeBase.TradeExpenses)
                {
                    if(t.IsAccountDifferent)
                    {
                        continue;
                    }

                    t.AccountObject = account;
                }
            }

            // Sits outside the null check, so TradeState's account currency is refreshed on every
            // account change, including a change to no account.
            view.CurrencyState.TradeState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(view.TradeBase, x => x.AccountObject), x => x.CurrencyObject);
        });

        // The ticker's currency is the trade currency. It becomes the source of the trade's
        // conversion rate.
        links.WatchShallow(view, x => x.TradeBase.TickerBaseObject, () => view.TradeBase != null, () =>
            {
                if(view.TradeBase.TickerBaseObject != null)
                {
                    var c = view.TradeBase.TickerBaseObject.CurrencyObject;

                    view.TradeBase.CurrencyConversionRate.SourceCurrencyObject = c;

                    foreach(var t in view.TradeBase.TradeExpenses)
                    {
                        // Only expenses that did not choose their own currency adopt the trade
                        // currency.
                        if(t.IsCurrencyDifferent == false)
                        {
                            t.CurrencyObject = c;
                        }

                        // Runs for every expense, flagged or not, because each expense converts
                        // into the trade currency whatever its own currency is.
                        t.ToTradeCurrencyCurrencyConversionRate.TargetCurrencyObject = c;
                    }
                }

                view.CurrencyState.TradeState.CurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(view.TradeBase, x => x.TickerBaseObject), x => x.CurrencyObject);
            });

        // Has no condition, so it also runs when TradeBase becomes null and can disable both
        // states.
        links.WatchShallow(view, x => x.TradeBase, () =>
            {
                if(view.TradeBase == null)
                {
                    view.CurrencyState.TradeExpenseState.IsEnabled = false;
                    view.CurrencyState.TradeState.IsEnabled = false;
                }
                else
                {
                    view.CurrencyState.TradeExpenseState.IsEnabled = true;
                    view.CurrencyState.TradeState.IsEnabled = true;

                    // Refreshes TradeState from the new trade. This change can in turn fire the
                    // deep watch below.
                    InitTradeState(view.CurrencyState.TradeState, view.TradeBase);
                }
            });
        // Any change anywhere in TradeState reruns Init for each expense, then recomputes UI
        // state. Init must run first so the UI rules see the updated expense flags.
        links.WatchDeep(view.CurrencyState.TradeState, x => x, () => view.TradeBase != null, () =>
            {
                foreach(var t in view.TradeBase.TradeExpenses)
                {
                    Init(view.CurrencyState.TradeState, t);
                }

                TradeUserInterfaceRules.UpdateUserInterfaceState(view.CurrencyState, view.UserInterfaceState);
            });
    }

    /// <summary>
    /// Wires a single-expense view. The first three watchers restore inherited values when an
    /// expense stops overriding them.
    /// </summary>
    public static void BindTradeExpenseDetail(PropertyChangedLinks links, IFinalTradeExpenseDetailViewControl view)
    {
        // The condition holds only when the flag is now false. Clearing the flag therefore resets
        // the expense date to its trade's date.
        links.WatchShallow(view, x => x.TradeExpense.IsTransactionDateTimeDifferent, () => view.TradeExpense != null && view.TradeExpense.IsTransactionDateTimeDifferent == false, () =>
            {
                if(view.TradeExpense == null)
                {
                    return;
                }

                view.TradeExpense.TransactionDateTime = view.TradeExpense.TradeBase.TransactionDateTime;
            });

        // Clearing IsCurrencyDifferent restores the trade currency, read from the source of the
        // trade's conversion rate set by the ticker watcher.
        links.WatchShallow(view, x => x.TradeExpense.IsCurrencyDifferent, () => view.TradeExpense != null && view.TradeExpense.IsCurrencyDifferent == false, () =>
            {
                if(view.TradeExpense == null)
                {
                    return;
                }

                view.TradeExpense.CurrencyObject = view.TradeExpense.TradeBase.CurrencyConversionRate.SourceCurrencyObject;
            });

        // Clearing IsAccountDifferent restores the trade's account.
        links.WatchShallow(view, x => x.TradeExpense.IsAccountDifferent, () => view.TradeExpense != null && view.TradeExpense.IsAccountDifferent == false, () =>
            {
                if(view.TradeExpense == null)
                {
                    return;
                }

                view.TradeExpense.AccountObject = view.TradeExpense.TradeBase.AccountObject;
            });

        // An expense's own currency is the source of both of its conversion rates, into the trade
        // currency and into the account currency.
        links.WatchShallow(view, x => x.TradeExpense.CurrencyObject, () => view.TradeExpense != null, () =>
            {
                if(view.TradeExpense == null)
                {
                    return;
                }

                view.TradeExpense.ToTradeCurrencyCurrencyConversionRate.SourceCurrencyObject = view.TradeExpense.CurrencyObject;
                view.TradeExpense.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject = view.TradeExpense.CurrencyObject;
            });

        // The expense's account currency is the target of its to-account rate.
        links.WatchShallow(view, x => x.TradeExpense.AccountObject, () => view.TradeExpense != null, () =>
            {
                if(view.TradeExpense == null)
                {
                    return;
                }

                view.TradeExpense.ToAccountCurrencyCurrencyConversionRate.TargetCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(view.TradeExpense, x => x.AccountObject), x => x.CurrencyObject);
            });

        // The trade state is taken from the expense's parent trade. UI state is recomputed
        // immediately rather than waiting on a deep watch.
        links.WatchShallow(view, x => x.TradeExpense, () =>
        {
            if(view.TradeExpense == null)
            {
                view.CurrencyState.TradeExpenseState.IsEnabled = false;
                view.CurrencyState.TradeState.IsEnabled = false;

                return;
            }

            view.CurrencyState.TradeExpenseState.IsEnabled = true;
            view.CurrencyState.TradeState.IsEnabled = true;

            InitTradeState(view.CurrencyState.TradeState, view.TradeExpense.TradeBase);
            TradeUserInterfaceRules.UpdateUserInterfaceState(view.CurrencyState, view.UserInterfaceState);
        });

        // Reacts to TradeExpenseState but passes TradeState to Init, since Init compares the
        // expense against the trade currency.
        links.WatchDeep(view.CurrencyState.TradeExpenseState, x => x, () => view.TradeExpense != null, () =>
        {
            Init(view.CurrencyState.TradeState, view.TradeExpense);
            TradeUserInterfaceRules.UpdateUserInterfaceState(view.CurrencyState, view.UserInterfaceState);
        });

        // This watcher and the ones below mirror expense fields into TradeExpenseState. Each such
        // write can fire the deep watch above.
        links.WatchShallow(view, x => x.TradeExpense.CurrencyObject, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.CurrencyObject = view.TradeExpense.CurrencyObject;
            });

        links.WatchShallow(view, x => x.TradeExpense.IsAccountDifferent, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.IsAccountDifferent = view.TradeExpense.IsAccountDifferent;
            });

        links.WatchShallow(view, x => x.TradeExpense.AccountObject, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(view.TradeExpense, x => x.AccountObject), x => x.CurrencyObject);
            });

        links.WatchShallow(view, x => x.TradeExpense.IsTransactionDateTimeDifferent, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.IsTransactionDateTimeDifferent = view.TradeExpense.IsTransactionDateTimeDifferent;
            });

        links.WatchShallow(view, x => x.TradeExpense.IsToTradeCurrencyCurrencyConversionRateAvailable, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.IsToTradeCurrencyCurrencyConversionRateAvailable = view.TradeExpense.IsToTradeCurrencyCurrencyConversionRateAvailable;
            });

        links.WatchShallow(view, x => x.TradeExpense.IsToAccountCurrencyCurrencyConversionRateAvailable, () => view.TradeExpense != null, () =>
            {
                view.CurrencyState.TradeExpenseState.IsToAccountCurrencyCurrencyConversionRateAvailable = view.TradeExpense.IsToAccountCurrencyCurrencyConversionRateAvailable;
            });
    }

    /// <summary>
    /// Decides whether an expense's to-account rate is sourced from the trade currency, and may
    /// mark that rate as available. Init does nothing while the trade state is disabled or invalid,
    /// or while the expense lacks a currency or account.
    /// </summary>
    private static void Init(TradeState tradeState, TradeExpense tradeExpense)
    {
        if(tradeState.IsEnabled == false || tradeState.IsValid == false || tradeExpense.CurrencyObject == null || tradeExpense.AccountObject == null)
        {
            return;
        }

        // Both flags are computed with reference inequality on the currency objects.
        var tradeAndExpenseCurrenciesAreDifferent = tradeExpense.CurrencyObject != tradeState.CurrencyObject;
        var expenseCurrencyAndAccountCurrencyAreDifferent = tradeExpense.CurrencyObject != tradeExpense.AccountObject.CurrencyObject;

        // Example: trade USD, expense EUR, account GBP. Both differences hold. If the expense
        // shares the trade's date and account, has a to-trade rate, and has no to-account rate,
        // the to-account rate is sourced from USD, reusing the to-trade conversion.
        if(tradeAndExpenseCurrenciesAreDifferent && expenseCurrencyAndAccountCurrencyAreDifferent && tradeExpense.IsTransactionDateTimeDifferent == false && tradeExpense.IsAccountDifferent == false && tradeExpense.IsToTradeCurrencyCurrencyConversionRateAvailable && tradeExpense.IsToAccountCurrencyCurrencyConversionRateAvailable == false)
        {
            tradeExpense.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = true;
            tradeExpense.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject = tradeState.CurrencyObject;
        }
        else
        {
            // In every other case the to-account rate converts directly from the expense currency.
            // This undoes any earlier via-trade routing.
            tradeExpense.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
            tradeExpense.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject = tradeExpense.CurrencyObject;
        }

        // Applies only when all three currencies differ as above. This block only ever sets the
        // flag to true; in other cases the flag keeps its prior value.
        if(tradeAndExpenseCurrenciesAreDifferent && expenseCurrencyAndAccountCurrencyAreDifferent)
        {
            // On the trade's date with no to-trade rate, the expense needs its own to-account
            // rate.
            if(tradeExpense.IsTransactionDateTimeDifferent == false && tradeExpense.IsToTradeCurrencyCurrencyConversionRateAvailable == false)
            {
                tradeExpense.IsToAccountCurrencyCurrencyConversionRateAvailable = true;
            }
            else
            {
                // A separate date or account also calls for a direct to-account rate.
                if(tradeExpense.IsTransactionDateTimeDifferent || tradeExpense.IsAccountDifferent)
                {
                    tradeExpense.IsToAccountCurrencyCurrencyConversionRateAvailable = true;
                }
            }
        }
    }

    /// <summary>
    /// Copies the trade's account currency and ticker currency into TradeState. Each becomes the
    /// mapped default when its object is missing.
    /// </summary>
    private static void InitTradeState(TradeState tradeState, TradeBase tradeBase)
    {
        tradeState.AccountCurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(tradeBase, x => x.AccountObject), x => x.CurrencyObject);

        tradeState.CurrencyObject = FunctionalExtensions.MapIfNotDefault(FunctionalExtensions.MapIfNotDefault(tradeBase, x => x.TickerBaseObject), x => x.CurrencyObject);
    }
}
