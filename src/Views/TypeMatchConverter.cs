/*
 * A one-way WPF binding converter that returns whether the bound value is an instance of the Type
 * given as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Views
{
    public sealed class TypeMatchConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-Type parameter throws on the cast. For example, "abc" with typeof(string)
            // gives true, and null gives false.
            if (value != null && parameter != null && ((Type)parameter).IsInstanceOfType(value))
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, since the converter works one way only.
            throw new Exception(StringResolver.GetString(-997586533));
        }
    }
}
