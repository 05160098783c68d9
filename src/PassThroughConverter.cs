/*
 * WPF identity converter. Both directions return the value unchanged and ignore the target type,
 * parameter and culture. The static Instance lets callers share one object.
 */
using System;
using System.Windows.Data;

public sealed class PassThroughConverter : IValueConverter
{
	public static readonly PassThroughConverter Instance = new PassThroughConverter();

	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		return value;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		return value;
	}
}
