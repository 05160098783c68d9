/*
 * Formats a bound value with the format string given as the converter parameter; a null value or
 * non-string parameter gives an empty string, and formatting uses the current culture, not the
 * culture argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;

public abstract class StringFormatConverter : IValueConverter
{
    public Object Convert(Object value, Type targetType,
                          Object parameter, CultureInfo culture)
    {
        if ((value == null) || !(parameter is string))
        {
            return String.Empty;
        }
        return String.Format((String)parameter, value);
    }

    public object ConvertBack(object value, Type targetType,
                              object parameter, CultureInfo culture)
    {
        throw new Exception("This shouldn't happen!");
    }
}
