using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace PortfolioManager.Converter
{
    /// <summary>
    /// Binds a radio button to one value of an enum property (StockSplitDialog.xaml): checked while
    /// the property holds the ConverterParameter; checking it sets the property to that value.
    /// </summary>
    public sealed class EnumConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? parameter : Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
