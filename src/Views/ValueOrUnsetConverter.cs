/*
 * Converts a bound value for WPF: numeric input goes through SignHelper.GetNumericSign, anything
 * else becomes DependencyProperty.UnsetValue, and converting back throws, so only one-way bindings
 * work.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Views
{
    public sealed class ValueOrUnsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TypeNumericChecks.IsNumeric(value))
            {
                // UnsetValue makes the binding use its FallbackValue, or else the target
                // property's default.
                return DependencyProperty.UnsetValue;
            }

            return SignHelper.GetNumericSign(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("ConvertBack is not supported.");
        }
    }
}
