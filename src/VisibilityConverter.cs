/*
 * Maps a binding value to Hidden when it is not a string or is null, empty or whitespace, and to
 * Visible otherwise.
 */
using System;

public sealed class VisibilityConverter : System.Windows.Data.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (string.IsNullOrWhiteSpace(value as string))
        {
            return System.Windows.Visibility.Hidden;
        }
        else
        {
            return System.Windows.Visibility.Visible;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Any two-way binding through this converter throws here.
        throw new Exception("Falsche Benutzung methode.");
    }
}
