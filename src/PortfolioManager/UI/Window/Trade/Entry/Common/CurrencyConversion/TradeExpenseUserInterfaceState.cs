/*
 * Bindable enable flags for the expense conversion controls, two for the trade-currency side and
 * two for the account-currency side. There is no constructor, so all four flags start false, and
 * nothing here ties the flags to one another or to the values held in TradeExpenseState.
 */
using Fasterflect;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion {
  public class TradeExpenseUserInterfaceState : SimpleBindableObject {
    private bool isToTradeCurrencyConversionRateAvailableEnabled;
    private bool isToTradeCurrencyConversionRateEnabled;
    private bool isToAccountCurrencyConversionRateAvailableEnabled;
    private bool isToAccountCurrencyConversionRateEnabled;

    /// <summary>
    /// Setting this leaves IsToTradeCurrencyConversionRateEnabled unchanged; any coupling between
    /// the two trade-side flags must be kept by the code that writes them.
    /// </summary>
    public bool IsToTradeCurrencyConversionRateAvailableEnabled { get => this.isToTradeCurrencyConversionRateAvailableEnabled; set => SetProperty(ref this.isToTradeCurrencyConversionRateAvailableEnabled, value, () => this.GetPropertyName(() => this.IsToTradeCurrencyConversionRateAvailableEnabled), new { IsToTradeCurrencyConversionRateAvailableEnabled }); }
    public bool IsToTradeCurrencyConversionRateEnabled { get => this.isToTradeCurrencyConversionRateEnabled; set => SetProperty(ref this.isToTradeCurrencyConversionRateEnabled, value, () => this.GetPropertyName(() => this.IsToTradeCurrencyConversionRateEnabled), new { IsToTradeCurrencyConversionRateEnabled }); }
    /// <summary>
    /// Like the trade-side pair, this flag and the one below are written independently, and the
    /// anonymous object passed to SetProperty carries the value from before the assignment.
    /// </summary>
    public bool IsToAccountCurrencyConversionRateAvailableEnabled { get => this.isToAccountCurrencyConversionRateAvailableEnabled; set => SetProperty(ref this.isToAccountCurrencyConversionRateAvailableEnabled, value, () => this.GetPropertyName(() => this.IsToAccountCurrencyConversionRateAvailableEnabled), new { IsToAccountCurrencyConversionRateAvailableEnabled }); }
    public bool IsToAccountCurrencyConversionRateEnabled { get => this.isToAccountCurrencyConversionRateEnabled; set => SetProperty(ref this.isToAccountCurrencyConversionRateEnabled, value, () => this.GetPropertyName(() => this.IsToAccountCurrencyConversionRateEnabled), new { IsToAccountCurrencyConversionRateEnabled }); }
  }
}
