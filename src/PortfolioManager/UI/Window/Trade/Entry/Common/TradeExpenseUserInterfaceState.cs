using System.Linq.Expressions;
using System.Windows;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
  /// <summary>
  ///   Rules which determine user interface state for trade expenses section.
  /// </summary>
  public class TradeExpenseUserInterfaceState : SimpleBindableObject
  {
    /// <summary>
    /// Each flag backs one of the four enable properties below and starts false, so every
    /// conversion field starts disabled until a setter turns it on.
    /// </summary>
    private bool _isToTradeCurrencyConversionRateAvailableEnabled;
    private bool _isToTradeCurrencyConversionRateEnabled;
    private bool _isToAccountCurrencyConversionRateAvailableEnabled;
    private bool _isToAccountCurrencyConversionRateEnabled;

    /// <summary>
    ///   Security to Trade Currency Conversion Rate Available fields
    ///   should be enabled for editing.
    /// </summary>
    public bool IsToTradeCurrencyConversionRateAvailableEnabled
    {
      get { return _isToTradeCurrencyConversionRateAvailableEnabled; }
      set
      {
        // The anonymous object's type carries the property name, so the base class runs the name
        // lambda once per distinct type and reuses the cached name after that.
        this.SetProperty(
          ref _isToTradeCurrencyConversionRateAvailableEnabled, value,
          () => GetPropertyName(() => IsToTradeCurrencyConversionRateAvailableEnabled),
          new { IsToTradeCurrencyConversionRateAvailableEnabled });
      }
    }

    /// <summary>
    ///   Security to Trade Currency Conversion Rate fields
    ///   should be enabled for editing.
    /// </summary>
    public bool IsToTradeCurrencyConversionRateEnabled
    {
      get { return _isToTradeCurrencyConversionRateEnabled; }
      set
      {
        // The anonymous object must name this same property; one copied from another setter would
        // share that setter's cached name and raise the wrong property.
        this.SetProperty(
          ref _isToTradeCurrencyConversionRateEnabled, value,
          () => GetPropertyName(() => IsToTradeCurrencyConversionRateEnabled),
          new { IsToTradeCurrencyConversionRateEnabled });
      }
    }

    /// <summary>
    ///   Security to Trade Account Currency Conversion Rate Available fields
    ///   should be enabled for editing.
    /// </summary>
    public bool IsToAccountCurrencyConversionRateAvailableEnabled
    {
      get { return _isToAccountCurrencyConversionRateAvailableEnabled; }
      set
      {
        // The name lambda and the anonymous object must refer to the same property, or the event
        // goes out under a different name than the one being set.
        this.SetProperty(
          ref _isToAccountCurrencyConversionRateAvailableEnabled, value,
          () => GetPropertyName(() => IsToAccountCurrencyConversionRateAvailableEnabled),
          new { IsToAccountCurrencyConversionRateAvailableEnabled });
      }
    }

    /// <summary>
    ///   Security Trade to Account Currency Conversion Rate fields
    ///   should be enabled for editing.
    /// </summary>
    public bool IsToAccountCurrencyConversionRateEnabled
    {
      get { return _isToAccountCurrencyConversionRateEnabled; }
      set
      {
        // Raising through SetProperty also notifies any properties registered as depending on this
        // one.
        this.SetProperty(
          ref _isToAccountCurrencyConversionRateEnabled, value,
          () => GetPropertyName(() => IsToAccountCurrencyConversionRateEnabled),
          new { IsToAccountCurrencyConversionRateEnabled });
      }
    }
  }
}
