/*
 * Turns a TimeSpan into a DateTime with the same tick count, and a DateTime back into its time of
 * day.
 */
namespace Views{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public sealed class Float2DateTime : IValueConverter {        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new DateTime(((TimeSpan)value).Ticks);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Whole days are lost on the way back: a 1.02:00:00 span becomes 2 January 02:00 and
            // returns as 02:00:00.
            return ((DateTime)value).TimeOfDay; 
        }
    }
}
