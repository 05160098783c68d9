using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Payouts are loaded once in the constructor; the income base model and the converted total come
/// from delegates read through DeferredValue.Value.
/// </summary>
public sealed class IncomeBasePayouts : BusinessModelCollection<PayoutModel> {
    private readonly IncomeBaseObject incomeBaseObject;
    private readonly DeferredValue<IncomeBaseModel> incomeBase;
    private readonly Currency baseCurrency;
    private readonly DeferredValue<Money> totalAmount;

    public IncomeBasePayouts(IBusinessModelState state, IncomeBaseObject incomeBaseObject, CurrencyObject baseCurrencyObject)
        : base(state) {
        this.incomeBaseObject = incomeBaseObject;
        this.baseCurrency = state.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);

        // The LINQ query is deferred, so the cache lookups run when AddRange enumerates it.
        var payouts = ProjectPayouts(state, incomeBaseObject);

        AddRange(payouts);

        this.incomeBase = new DeferredValue<IncomeBaseModel>(() => BusinessModelState.BusinessModelCache.GetOrCreateIncomeBase(BusinessModelState, 
            this.incomeBaseObject));

        this.totalAmount = new DeferredValue<Money>(() => {
            // Starts at zero, so an empty collection totals zero; being nullable, a null
            // conversion result makes the sum null for good, e.g. 10 + null = null.
            decimal? amount = 0.0M;

            foreach (PayoutModel payout in BusinessModels) {
                // Each payout is converted using its own payout date, not one common date.
                amount = amount + BusinessModelState.CurrencyConverter.Convert(
                    payout.Amount, BaseCurrency, payout.PayoutDate);
            }

            return new Money(BaseCurrency, amount);
        });
    }

    /// <summary>
    /// Models come from the shared cache, so a payout object already seen yields the existing
    /// model.
    /// </summary>
    public static IEnumerable<PayoutModel> ProjectPayouts(IBusinessModelState state, IncomeBaseObject incomeBaseObject) {
        return from i in incomeBaseObject.PayoutObjects
               select state.BusinessModelCache.GetOrCreatePayout(state, i);
    }

    public IncomeBaseModel IncomeBase {
        get {
            return this.incomeBase.Value;
        }
    }

    public Currency BaseCurrency {
        get {
            return this.baseCurrency;
        }
    }

    public Money TotalAmount {
        get {
            return this.totalAmount.Value;
        }
    }

    protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware,
        object> state) {

        base.OnTransitionFromThread(dispatcher, state);

        // The income base is attached only if already produced, so a thread transition never
        // forces it to be created.
        if (this.incomeBase.HasValue()) {
            this.IncomeBase.Attach(dispatcher, state);
        }
    }
}
