/*
 * Turns a bound value into a boolean for one-way bindings, and ConvertBack always throws.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    public sealed class IsNullOrWhiteSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value becomes null through the as cast, so it also yields true.
            return string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("Converting back is not supported");
        }
    }
}
