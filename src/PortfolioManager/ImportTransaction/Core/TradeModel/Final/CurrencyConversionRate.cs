/*
 * Holds one conversion rate between a source and a target currency, exposed through
 * ICurrencyRateBinding. Each of the three properties is set through SetProperty, so bindings are
 * notified whenever the currencies or the rate change.
 */
namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
   using DatabaseModel;
   using Util.Binding;

   public class CurrencyConversionRate : SimpleBindableObject, ICurrencyRateBinding
   {
      private CurrencyObject sourceCurrencyObject;
      private decimal conversionRate;
      private CurrencyObject targetCurrencyObject;

      public CurrencyObject SourceCurrencyObject
      {
         get => sourceCurrencyObject;
         set => SetProperty(ref sourceCurrencyObject, value, () => GetPropertyName(() => SourceCurrencyObject), new { SourceCurrencyObject });
      }

      /// <summary>
      /// The setter accepts any decimal, including zero or negative values; no range check is
      /// applied here.
      /// </summary>
      public decimal ConversionRate
      {
         get => conversionRate;
         set => SetProperty(ref conversionRate, value, () => GetPropertyName(() => ConversionRate), new { ConversionRate });
      }

      public CurrencyObject TargetCurrencyObject
      {
         get => targetCurrencyObject;
         set => SetProperty(ref targetCurrencyObject, value, () => GetPropertyName(() => TargetCurrencyObject), new { TargetCurrencyObject });
      }
   }
}
