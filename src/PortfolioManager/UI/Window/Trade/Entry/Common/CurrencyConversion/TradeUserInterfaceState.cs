/*
 * Holds one bindable flag for the trade's conversion rate control; it starts false because no
 * constructor sets it, and it changes only through the inherited SetProperty.
 */
using Fasterflect;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion {
  public class TradeUserInterfaceState : SimpleBindableObject {
    private bool isCurrencyConversionRateEnabled;

    public bool IsCurrencyConversionRateEnabled { get => this.isCurrencyConversionRateEnabled; set => SetProperty(ref this.isCurrencyConversionRateEnabled, value, () => this.GetPropertyName(() => this.IsCurrencyConversionRateEnabled), new { IsCurrencyConversionRateEnabled }); }
  }
}
