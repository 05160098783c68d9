/*
 * One-way WPF converter: values are shown through ToString, null stays null, and any conversion
 * back throws an exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;

public sealed class ScriptValueConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return value?.ToString();
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new Exception(StringResolver.GetString(-997586533));
	}
}
