/*
 * Bindable model of a trade expense's currency-conversion inputs, in which every settable property
 * routes its write through the inherited SetProperty along with a property-name lambda and an
 * anonymous object built from the property. Validity depends only on the expense's own currency;
 * the account currency and the boolean flags are stored alongside without taking part in that
 * check.
 */
using Fasterflect;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion {
  public class TradeExpenseState : SimpleBindableObject {
    private bool isEnabled;
    private bool isTransactionDateTimeDifferent;
    private bool isAccountDifferent;
    private CurrencyObject accountCurrencyObject;
    private CurrencyObject currencyObject;
    private bool isToTradeCurrencyCurrencyConversionRateAvailable;
    private bool isToAccountCurrencyCurrencyConversionRateAvailable;

    /// <summary>
    /// Starts disabled by assigning through the property, so this first write also passes through
    /// SetProperty even though the field already defaults to false.
    /// </summary>
    public TradeExpenseState() {
      IsEnabled = false;
    }

    /// <summary>
    /// The anonymous object is built before SetProperty runs, so it holds the value read through
    /// the getter before this assignment, not the incoming value; every setter below repeats this
    /// pattern.
    /// </summary>
    public bool IsEnabled { get => this.isEnabled; set => SetProperty(ref this.isEnabled, value, () => this.GetPropertyName(() => this.IsEnabled), new { IsEnabled }); }
    /// <summary>
    /// Computed on each read with no backing field; true as soon as CurrencyObject is non-null,
    /// whatever IsEnabled or AccountCurrencyObject hold.
    /// </summary>
    public bool IsValid => this.CurrencyObject != null;
    public bool IsTransactionDateTimeDifferent { get => this.isTransactionDateTimeDifferent; set => SetProperty(ref this.isTransactionDateTimeDifferent, value, () => this.GetPropertyName(() => this.IsTransactionDateTimeDifferent), new { IsTransactionDateTimeDifferent }); }
    public bool IsAccountDifferent { get => this.isAccountDifferent; set => SetProperty(ref this.isAccountDifferent, value, () => this.GetPropertyName(() => this.IsAccountDifferent), new { IsAccountDifferent }); }
    public CurrencyObject AccountCurrencyObject { get => this.accountCurrencyObject; set => SetProperty(ref this.accountCurrencyObject, value, () => this.GetPropertyName(() => this.AccountCurrencyObject), new { AccountCurrencyObject }); }
    public CurrencyObject CurrencyObject { get => this.currencyObject; set => SetProperty(ref this.currencyObject, value, () => this.GetPropertyName(() => this.CurrencyObject), new { CurrencyObject }); }
    public bool IsToTradeCurrencyCurrencyConversionRateAvailable { get => this.isToTradeCurrencyCurrencyConversionRateAvailable; set => SetProperty(ref this.isToTradeCurrencyCurrencyConversionRateAvailable, value, () => this.GetPropertyName(() => this.IsToTradeCurrencyCurrencyConversionRateAvailable), new { IsToTradeCurrencyCurrencyConversionRateAvailable }); }
    public bool IsToAccountCurrencyCurrencyConversionRateAvailable { get => this.isToAccountCurrencyCurrencyConversionRateAvailable; set => SetProperty(ref this.isToAccountCurrencyCurrencyConversionRateAvailable, value, () => this.GetPropertyName(() => this.IsToAccountCurrencyCurrencyConversionRateAvailable), new { IsToAccountCurrencyCurrencyConversionRateAvailable }); }
  }
}
