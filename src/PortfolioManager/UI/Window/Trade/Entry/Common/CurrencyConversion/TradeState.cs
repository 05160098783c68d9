/*
 * Bindable currency state for the trade itself, using the same SetProperty pattern as the expense
 * state but needing both currencies before it counts as valid.
 */
using Fasterflect;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion {
  public class TradeState : SimpleBindableObject {
    private bool isEnabled;
    private CurrencyObject currencyObject;
    private CurrencyObject accountCurrencyObject;

    public TradeState() {
      IsEnabled = false;
    }

    public bool IsEnabled { get => this.isEnabled; set => SetProperty(ref this.isEnabled, value, () => this.GetPropertyName(() => this.IsEnabled), new { IsEnabled }); }
    /// <summary>
    /// Stricter than the expense check: with CurrencyObject set but AccountCurrencyObject still
    /// null this reads false, and IsEnabled has no effect on it.
    /// </summary>
    public bool IsValid => this.CurrencyObject != null && this.AccountCurrencyObject != null;
    public CurrencyObject CurrencyObject { get => this.currencyObject; set => SetProperty(ref this.currencyObject, value, () => this.GetPropertyName(() => this.CurrencyObject), new { CurrencyObject }); }
    public CurrencyObject AccountCurrencyObject { get => this.accountCurrencyObject; set => SetProperty(ref this.accountCurrencyObject, value, () => this.GetPropertyName(() => this.AccountCurrencyObject), new { AccountCurrencyObject }); }
  }
}
