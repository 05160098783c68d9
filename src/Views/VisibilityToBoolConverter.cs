/*
 * Maps a Visibility value to a bool for bindings: only Visible gives true, while Hidden,
 * Collapsed, null or any value that is not a Visibility gives false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Views {
    public sealed class VisibilityToBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null && value is Visibility) {
                if ((Visibility) value == Visibility.Visible)
                    return true;
            }


            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
