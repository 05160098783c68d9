/*
 * Converts numeric binding values into grid row or column sizes and back, returning UnsetValue for
 * anything else.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Views {
    public sealed class GridLengthConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (TypeNumericChecks.IsNumeric(value)) {
                // The GridLength(double) constructor yields a pixel length, so 120 becomes 120
                // pixels.
                return new GridLength(System.Convert.ToDouble(value, culture));
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is GridLength) {
                // Only the number is returned, so a star or auto unit is lost.
                return ((GridLength)value).Value;
            }

            return DependencyProperty.UnsetValue;
        }
    }
}
